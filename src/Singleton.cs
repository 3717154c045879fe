/// <summary>
/// Plain singleton, created on first use.
/// </summary>
public class Singleton<T> where T : new() {
	private static T instance;

	public static T get {
		get {
			if(instance == null) {
				instance = new T();
			}

			return instance;
		}
	}
}
