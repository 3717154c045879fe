// Stand-in for the Unity engine (UnityEngine is not available here): the frame loop, time, coroutines,
// input, screen, preferences and logging, written for this project. The host steps frames with Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>The host's side of the engine: live objects and the frame loop.</summary>
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<Behaviour> behaviours = new List<Behaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frame;
		static double frameTime, fixedTime;

		/// <summary>Sends Awake, OnEnable and OnDisable as the object's active state and the components' enabled flags now ask.</summary>
		internal static void Refresh(GameObject go, bool children = true)
		{
			if (go.destroyed) return;
			foreach (var c in go.components.ToList())
			{
				if (!(c is Behaviour b) || b.destroyed) continue;
				if (go.activeInHierarchy && !b.awoken) { b.awoken = true; b.SendMessage("Awake"); }
				bool now = go.activeInHierarchy && b.enabled && !b.destroyed;
				if (now != b.isActiveAndEnabled) { b.isActiveAndEnabled = now; b.SendMessage(now ? "OnEnable" : "OnDisable"); }
				if (!go.activeInHierarchy) coroutines.RemoveAll(r => r.owner == b);
			}
			if (children) foreach (var child in go.transform.children.ToList()) Refresh(child.gameObject);
		}

		/// <summary>One frame of realDelta real seconds: fixed steps, Update, coroutines, OnGUI.</summary>
		public static void Step(float realDelta)
		{
			frame++;
			Time.realtimeSinceStartup += realDelta;
			Time.deltaTime = realDelta * Time.timeScale;
			frameTime += Time.deltaTime;
			while (fixedTime + Time.fixedDeltaTime <= frameTime + 1e-6)
			{
				fixedTime += Time.fixedDeltaTime;
				Time.time = (float)fixedTime;
				Call("FixedUpdate");
			}
			Time.time = (float)frameTime;
			Call("Update");
			foreach (var r in coroutines.ToList())
			{
				if (!coroutines.Contains(r) || r.Waiting()) continue;
				if (!r.MoveNext()) coroutines.Remove(r);
			}
			Call("OnGUI");
			Input.EndFrame();
		}

		static void Call(string method)
		{
			foreach (var b in behaviours.ToList())
			{
				if (b.destroyed || !b.isActiveAndEnabled) continue;
				if (!b.started) { b.started = true; b.SendMessage("Start"); }
				if (b.isActiveAndEnabled) b.SendMessage(method);
			}
		}

		/// <summary>Destroys every object, for a fresh scene.</summary>
		public static void DestroyAll()
		{
			foreach (var go in objects.ToList()) if (go.transform.parent == null) Object.Destroy(go);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		object waitFor;
		float resumeAt;
		int yieldFrame;

		internal bool Waiting()
		{
			if (owner.destroyed || !owner.gameObject.activeInHierarchy) { Engine.coroutines.Remove(this); return true; }
			if (waitFor is CustomYieldInstruction custom) return custom.keepWaiting;
			if (waitFor is WaitForSeconds) return Time.time < resumeAt;
			// Any other yielded value, a Coroutine included, resumes on the next frame in this
			// stub, whereas Unity waits for a yielded Coroutine to finish.
			return Engine.frame <= yieldFrame;
		}

		internal bool MoveNext()
		{
			try
			{
				if (!routine.MoveNext()) return false;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return false;
			}
			waitFor = routine.Current;
			yieldFrame = Engine.frame;
			if (waitFor is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
			return true;
		}
	}

	public enum KeyCode { Escape = 27 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>Set by the host each frame; "down" and "up" are true only on the frame of the change.</summary>
	public static class Input
	{
		public static Touch[] touches { get; set; } = new Touch[0];
		public static Vector3 mousePosition { get; set; }
		public static bool mouseHeld;
		static bool mouseWasHeld;
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		/// <summary>
		/// Only button 0 is tracked in this stub, so any other button reads as never held, while
		/// Unity reports each mouse button.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mouseWasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && mouseWasHeld; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		/// <summary>The host's call: the key is released on the next frame.</summary>
		public static void ReleaseKey(KeyCode key) { keysUp.Add(key); }

		internal static void EndFrame()
		{
			mouseWasHeld = mouseHeld;
			keysUp.Clear();
		}
	}

	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280 by 720 here, unlike Unity, which reports the real screen size.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
		public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight, autorotateToPortrait, autorotateToPortraitUpsideDown;
		public static ScreenOrientation orientation;
	}

	public static class Application
	{
		/// <summary>
		/// This stub only prints the URL, while Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
	}

	public static class Debug
	{
		/// <summary>
		/// This is fixed at true here, whereas Unity reports whether the running build is a
		/// development build.
		/// </summary>
		public static bool isDebugBuild = true;
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
	}

	/// <summary>Kept in memory for the run, and in a file once the start names one, as the engine keeps them on the device.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		/// <summary>Loads what the file holds, then writes it on every change: each key's type name and value.</summary>
		public static void KeepIn(string path)
		{
			file = path;
			if (!File.Exists(path)) return;
			foreach (var p in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)))
				values[p.Key] = p.Value[0] == "Int32" ? int.Parse(p.Value[1], CultureInfo.InvariantCulture)
					: p.Value[0] == "Single" ? float.Parse(p.Value[1], CultureInfo.InvariantCulture) : (object)p.Value[1];
		}

		static void Save()
		{
			if (file == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, JsonSerializer.Serialize(values.ToDictionary(p => p.Key,
				p => new[] { p.Value.GetType().Name, Convert.ToString(p.Value, CultureInfo.InvariantCulture) })));
		}

		static T Get<T>(string key, T defaultValue) { return values.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { values[key] = value; Save(); }
		public static void SetFloat(string key, float value) { values[key] = value; Save(); }
		public static void SetString(string key, string value) { values[key] = value; Save(); }
		public static void DeleteAll() { values.Clear(); Save(); }
	}
}
