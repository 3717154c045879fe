// Stand-in for the Unity engine (UnityEngine is not available here): animator, audio, particles,
// materials, skybox, web requests and the text clipboard as plain state, written for this project.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>Parameters and a current state, without clips. The host puts it in a named state with Play.</summary>
	public class Animator : Behaviour
	{
		public float speed = 1f;
		readonly Dictionary<string, int> parameters = new Dictionary<string, int>();
		readonly List<(string state, StateMachineBehaviour behaviour)> stateBehaviours = new List<(string, StateMachineBehaviour)>();
		string currentState = "";

		public void SetTrigger(string name) { parameters[name] = 1; }
		public void ResetTrigger(string name) { parameters[name] = 0; }
		public bool GetBool(string name) { return GetInteger(name) != 0; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) ? v : 0; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(currentState); }

		/// <summary>The host's call: attaches a behaviour to the named state, as the animator controller would.</summary>
		public void AddStateBehaviour(string state, StateMachineBehaviour behaviour) { stateBehaviours.Add((state, behaviour)); }

		/// <summary>Enters the named state and calls OnStateEnter of the behaviours attached to it.</summary>
		public void Play(string stateName)
		{
			currentState = stateName;
			foreach (var entry in stateBehaviours)
				if (entry.state == stateName) entry.behaviour.OnStateEnter(this, new AnimatorStateInfo(stateName), 0);
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string name;
		public AnimatorStateInfo(string name) { this.name = name; }
		public bool IsName(string name) { return this.name == name; }
	}

	public abstract class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class AudioClip : Object { }

	/// <summary>Play sets isPlaying until Stop; nothing is heard.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float panStereo;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>Never has live particles.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public float time;
		public bool isPlaying { get; private set; }
		public int particleCount { get { return 0; } }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public class Texture : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material() { }
		public Material(Material source) { name = source.name; properties = new Dictionary<string, object>(source.properties); }

		public void SetColor(string name, Color value) { properties[name] = value; }
		public void SetFloat(string name, float value) { properties[name] = value; }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { properties[name + "_ST"] = value; }
		public float GetFloat(string name) { return properties.TryGetValue(name, out var v) ? (float)v : 0f; }
		public Texture GetTexture(string name) { return properties.TryGetValue(name, out var v) ? (Texture)v : null; }
	}

	/// <summary>material gives this renderer its own copy of the shared material on first use.</summary>
	public class Renderer : Component
	{
		public Material sharedMaterial;
		bool ownsMaterial;

		public Material material
		{
			get
			{
				if (!ownsMaterial) { sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial); ownsMaterial = true; }
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownsMaterial = false; }
		}
	}

	public class Skybox : Behaviour
	{
		public Material material;
	}

	/// <summary>A real HTTP GET with a short time-out; waits in a coroutine while keepWaiting.</summary>
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		readonly Task<string> request;

		public WWW(string url)
		{
			request = Task.Run(async () =>
			{
				using (var response = await client.GetAsync(url))
				{
					response.EnsureSuccessStatusCode();
					return await response.Content.ReadAsStringAsync();
				}
			});
		}

		public bool isDone { get { return request.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string text { get { return isDone && request.Status == TaskStatus.RanToCompletion ? request.Result : ""; } }
		public string error { get { return isDone && request.IsFaulted ? request.Exception.GetBaseException().Message : isDone && request.IsCanceled ? "timed out" : null; } }
	}

	public class GUIContent
	{
		public string text = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}

	/// <summary>Copy and Paste share one clipboard in this process.</summary>
	public class TextEditor
	{
		static string clipboard = "";
		public GUIContent content = new GUIContent();
		bool allSelected;

		public void SelectAll() { allSelected = true; }
		public void Copy() { if (allSelected) clipboard = content.text; }
		public void Paste() { content = new GUIContent(clipboard); }
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>The game only names this namespace; no scene is loaded here.</summary>
	public static class SceneManager { }
}
