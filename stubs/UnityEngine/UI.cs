// Stand-in for the Unity engine's UI (UnityEngine.UI is not available here): texts, images, buttons and
// rect transforms as plain state, written for this project. Clicks come from the host (onClick.Invoke()).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A rect centred on anchoredPosition, sizeDelta wide and high, in screen pixels.</summary>
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100f, 100f);
	}

	public static class RectTransformUtility
	{
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
		{
			var offset = screenPoint - rect.anchoredPosition;
			return Mathf.Abs(offset.x) <= rect.sizeDelta.x / 2f && Mathf.Abs(offset.y) <= rect.sizeDelta.y / 2f;
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic { }

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent { }

		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}
}
