using UnityEngine;

public static class Clipboard
{
  /// <summary>Gets or sets the text currently stored in the system's clipboard.</summary>
  public static string Text
	{
    get
    {
      // A fresh editor holds only what Paste puts into it.
      TextEditor t = new TextEditor();
      t.Paste();
      return t.content.text;
    }
    set
    {
      // make sure parameter isn't null before accessing the clipboard
      if (string.IsNullOrEmpty(value)) 
      {
		// The clipboard cannot be cleared through this setter: null and empty strings leave it as
		// it was.
		return;
      } 
      else 
      {
        TextEditor t = new TextEditor();
        t.content = new GUIContent(value);
        // Copy copies only the selection, so the whole text must be selected first.
        t.SelectAll();
        t.Copy();
      }      
    }    
  }
  
}
