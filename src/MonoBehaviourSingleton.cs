using UnityEngine;

/// <summary>
/// The scene's one instance of T, found on first use and again once the cached one is destroyed
/// (a destroyed object compares equal to null). Init runs once per instance.
/// </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T> {
	private static T instance;

	private bool initialized;

	public static T get {
		get {
			if(instance == null) {
				instance = FindObjectOfType<T>();

				if(instance != null) {
					instance.InitOnce();
				}
			}

			return instance;
		}
	}

	public virtual void Init() {
	}

	// Subclasses with their own Awake hide this one; get still runs Init for them.
	private void Awake() {
		InitOnce();
	}

	private void InitOnce() {
		if(!initialized) {
			initialized = true;
			Init();
		}
	}
}
