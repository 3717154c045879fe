/*
 * Unit-tests single game behaviours and helpers outside the full game. Each test builds its own
 * objects, steps the engine by hand and asserts on positions, colours, materials, sounds, input
 * state or stored settings. The constructor clears PlayerPrefs and the engine before every test,
 * Awake sets fields before a component's first activation, and Capture collects printed logs for
 * asserts. The model download runs against a local HTTP listener, and the duck sound test starts a
 * whole Host.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Audio;
using Common.CameraControl;
using Common.Model;
using GameUI;
using Gameplay;
using Gameplay.Animals;
using Gameplay.Audio;
using UnityEngine;
using UnityEngine.UI;
using UsefulBehaviours;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class LibraryTests
{
	/// <summary>
	/// xUnit creates a new instance for every test, so each one starts with empty PlayerPrefs and a
	/// reset engine.
	/// </summary>
	public LibraryTests() { Reset(); }

	internal static void Reset()
	{
		PlayerPrefs.DeleteAll();
		GameTest.ResetEngine();
	}

	/// <summary>
	/// Static and assigned before the action runs, so code inside a capture can read what has been
	/// printed so far, as the failed-download wait does.
	/// </summary>
	static StringWriter log;

	/// <summary>What the action prints; log holds it while it runs.</summary>
	internal static string Capture(Action action)
	{
		// The old writer comes back in finally, so an action that throws does not leave the
		// console redirected for later tests.
		var old = Console.Out;
		Console.SetOut(log = new StringWriter());
		try { action(); } finally { Console.SetOut(old); }
		return log.ToString();
	}

	/// <summary>
	/// Passes when the two points are less than a thousandth of a unit apart.
	/// </summary>
	internal static void Near(Vector3 expected, Vector3 actual) { Assert.InRange((expected - actual).magnitude, 0f, 1e-3f); }

	/// <summary>Set up on an inactive object, so Awake sees the fields, then activated.</summary>
	static T Awake<T>(Action<T> setup) where T : Component
	{
		var go = new GameObject();
		go.SetActive(false);
		var component = go.AddComponent<T>();
		setup(component);
		go.SetActive(true);
		return component;
	}

	/// <summary>
	/// Fixed 0.02 s steps: 45 steps are 0.9 s and 55 are 1.1 s, bracketing the 1 s delays tested
	/// below.
	/// </summary>
	static void Steps(int count) { for (int i = 0; i < count; i++) Engine.Step(0.02f); }

	/// <summary>
	/// Position, rotation, non-uniform scale, an off-center center and a size together exercise
	/// every part of the box's local-to-world mapping.
	/// </summary>
	static BoxCollider RotatedBox()
	{
		var t = new GameObject().transform;
		t.position = new Vector3(5f, -3f, 2f);
		t.rotation = Quaternion.Euler(30f, 45f, 10f);
		t.localScale = new Vector3(2f, 3f, 0.5f);
		var box = t.gameObject.AddComponent<BoxCollider>();
		box.center = new Vector3(1f, 2f, 3f);
		box.size = new Vector3(4f, 6f, 8f);
		return box;
	}

	/// <summary>Local offset from the box's center in half sizes: inside is within ±1.</summary>
	static Vector3 InBox(BoxCollider box, Vector3 world)
	{
		// InverseTransformPoint undoes position, rotation and scale; subtracting the center and
		// dividing by half the size maps the faces to ±1, e.g. l.x of 2 with size.x of 4 gives 1.
		var l = box.transform.InverseTransformPoint(world) - box.center;
		var r = new Vector3(l.x * 2 / box.size.x, l.y * 2 / box.size.y, l.z * 2 / box.size.z);
		// The 1.0001 bound leaves room for float error on points that lie on a face.
		Assert.True(Mathf.Abs(r.x) <= 1.0001f && Mathf.Abs(r.y) <= 1.0001f && Mathf.Abs(r.z) <= 1.0001f, world + " outside");
		return r;
	}

	[Fact]
	public void ClipboardKeepsTextAndIgnoresEmpty()
	{
		// Setting an empty string or null afterwards must keep "first".
		Clipboard.Text = "first";
		Assert.Equal("first", Clipboard.Text);
		Clipboard.Text = "";
		Clipboard.Text = null;
		Assert.Equal("first", Clipboard.Text);
	}

	[Fact]
	public void ImmortalGameObjectsCountsAdds()
	{
		// Adds are counted: two adds of a need two removes before check turns false, while b,
		// never added, stays false.
		var immortals = ImmortalGameObjects.Get;
		GameObject a = new GameObject(), b = new GameObject();
		Assert.False(immortals.check(a));
		immortals.add(a);
		immortals.add(a);
		Assert.True(immortals.check(a) && !immortals.check(b));
		immortals.remove(a);
		Assert.True(ImmortalGameObjects.Get.check(a));
		immortals.remove(a);
		Assert.False(immortals.check(a));
	}

	[Fact]
	public void RandomPositionInsideRotatedScaledBox()
	{
		var box = RotatedBox();
		// 300 samples; each is also checked to lie inside the box by InBox.
		var local = Enumerable.Range(0, 300).Select(i => InBox(box, box.GetRandomPositionInside())).ToList();
		// Spread over the box, not bunched at its center.
		Assert.True(local.Max(l => l.x) > 0.8f && local.Min(l => l.x) < -0.8f && local.Max(l => l.y) > 0.8f && local.Min(l => l.z) < -0.8f);
	}

	[Fact]
	public void VignettingColourAndOpacityOnAllImages()
	{
		// Only the first image has a colour set, yet all three end with its colour at 0.6 opacity
		// once the controller awakes.
		var images = Enumerable.Range(0, 3).Select(i => new GameObject().AddComponent<Image>()).ToArray();
		images[0].color = new Color(1f, 0.5f, 0.25f, 1f);
		var vignetting = Awake<VignettingControllerBehaviour>(v => v.vignetteImages = images);
		Assert.All(images, i => Assert.Equal(new Color(1f, 0.5f, 0.25f, 0.6f), i.color));
		// SetColor takes the colour's RGB but keeps the current opacity of 0.6, ignoring the 0.1
		// alpha; SetOpacity then changes only the alpha.
		vignetting.SetColor(new Color(0f, 0f, 1f, 0.1f));
		Assert.All(images, i => Assert.Equal(new Color(0f, 0f, 1f, 0.6f), i.color));
		vignetting.SetOpacity(0.3f);
		Assert.All(images, i => Assert.Equal(new Color(0f, 0f, 1f, 0.3f), i.color));
	}

	[Fact]
	public void CameraControllerSkyboxTexturesAndSwitch()
	{
		var go = new GameObject();
		go.AddComponent<Camera>();
		var skybox = go.AddComponent<Skybox>();
		skybox.material = new Material();
		var controller = go.AddComponent<CameraControllerBehaviour>();
		var t = Enumerable.Range(0, 6).Select(i => new Texture()).ToArray();
		controller.SetSkyboxTextures(t[0], t[1], t[2], t[3], t[4], t[5]);
		// The names follow the argument order of SetSkyboxTextures: front, back, left, right, up,
		// down.
		var names = new[] { "_FrontTex", "_BackTex", "_LeftTex", "_RightTex", "_UpTex", "_DownTex" };
		Assert.Equal(t, names.Select(n => skybox.material.GetTexture(n)));
		controller.skyboxEnabled = false;
		Assert.False(skybox.enabled);
		controller.skyboxEnabled = true;
		Assert.True(skybox.enabled);
	}

	[Fact]
	public void RotateConstantlyOnFixedTimeOrRealtime()
	{
		// 90 degrees a second about the given axis, set before the first activation.
		Func<Vector3, RotateConstantlyBehaviour> rotor = axis => Awake<RotateConstantlyBehaviour>(r => { r.rotationSpeed = 90f; r.rotationAxis = axis; });
		var fixedTime = rotor(Vector3.up);
		// One 0.5 s step at 90 degrees a second gives about 45 degrees.
		Engine.Step(0.5f);
		Assert.InRange(Quaternion.Angle(Quaternion.AngleAxis(45f, Vector3.up), fixedTime.transform.localRotation), 0f, 2f);
		var realtime = rotor(Vector3.right);
		realtime.realtime = true;
		var fixedBefore = fixedTime.transform.localRotation;
		// With timeScale 0 the fixed-time rotor must stop while the realtime one keeps turning;
		// turned is read after one step so the next 60 steps make exactly one second.
		Time.timeScale = 0;
		Engine.Step(1f / 60);
		var turned = realtime.transform.localRotation;
		// At 60 frames a second, shorter than the 0.02 s real-time step, one second still turns 90 degrees.
		for (int i = 0; i < 60; i++) Engine.Step(1f / 60);
		Assert.InRange(Quaternion.Angle(Quaternion.AngleAxis(90f, Vector3.right) * turned, realtime.transform.localRotation), 0f, 0.5f);
		Assert.True(fixedBefore == fixedTime.transform.localRotation);
	}

	[Fact]
	public void RandomizePositionInBoxAtOnceAndAfterDelay()
	{
		var box = RotatedBox();
		// With the delay fixed at 1 s, the first position is taken at once, then it stays put
		// through 0.9 s and changes by 1.1 s.
		var t = Awake<RandomizePositionPeriodicalyBehaviour>(m => { m.randomPositionBox = box; m.delayFrom = m.delayTo = 1f; }).transform;
		var first = t.position;
		InBox(box, first);
		Steps(45);
		Assert.Equal(first, t.position);
		Steps(10);
		Assert.NotEqual(first, t.position);
		InBox(box, t.position);
	}

	[Fact]
	public void RandomMaterialPicksFromListOrKeeps()
	{
		var materials = new[] { new Material(), new Material(), new Material() };
		// Builds a RandomMaterialBehaviour whose Renderer starts with own and returns the material
		// it has after waking.
		Func<Material[], Material, Material> pick = (list, own) => Awake<RandomMaterialBehaviour>(r =>
		{
			r.gameObject.AddComponent<Renderer>().sharedMaterial = own;
			r.materialsToChooseFrom = list;
		}).GetComponent<Renderer>().sharedMaterial;
		var picked = Enumerable.Range(0, 20).Select(i => pick(materials, null)).ToList();
		Assert.All(picked, m => Assert.Contains(m, materials));
		// 20 picks from 3 materials all being the same is too unlikely to happen by chance.
		Assert.True(picked.Distinct().Count() > 1);
		var kept = new Material();
		// An empty list leaves the renderer's own material in place.
		Assert.Same(kept, pick(new Material[0], kept));
	}

	[Fact]
	public void RandomDelayPlaysAfterItsDelay()
	{
		// The AudioSource sits beside the SoundsManagerBehaviour on a separate object, and is the
		// one expected to play the clip.
		var sounds = new GameObject();
		var source = sounds.AddComponent<AudioSource>();
		sounds.AddComponent<SoundsManagerBehaviour>();
		var clip = new AudioClip();
		// With the delay fixed at 1 s the sound must not play at 0.9 s and must play at 1.1 s.
		Awake<RandomDelayPlaySoundBehaviour>(p => { p.soundConfig = new SoundConfig { clip = clip, volume = 0.5f }; p.delayFrom = p.delayTo = 1f; });
		Steps(45);
		Assert.False(source.isPlaying);
		Steps(10);
		Assert.True(source.isPlaying && source.clip == clip && source.volume == 0.5f);
	}

	[Fact]
	public void ParticlesSpawnedByNameAndCleared()
	{
		var spawner = new GameObject().AddComponent<ParticlesSpawnerBehaviour>();
		var prefab = new GameObject("spark");
		prefab.AddComponent<ParticleSystem>();
		prefab.SetActive(false);
		// The "other" prefab comes first, so the spawn must pick by name and not by position in
		// the list.
		spawner.particlesPrefabs.Add(new GameObject("other"));
		spawner.particlesPrefabs.Add(prefab);
		var parent = new GameObject().transform;
		parent.position = new Vector3(1f, 2f, 3f);
		parent.rotation = Quaternion.Euler(0f, 90f, 20f);

		// Engine.objects keeps creation order, so objects after this count are the ones the spawn
		// creates.
		int before = Engine.objects.Count;
		spawner.SpawnParticles("spark", parent);
		var spawned = Engine.objects.Skip(before).Single(o => o.GetComponent<ParticleSystem>() != null);
		// The copy is active and playing although its prefab is inactive, sits at the parent's
		// pose and is not parented to it.
		Assert.True(spawned.activeSelf && spawned.GetComponent<ParticleSystem>().isPlaying);
		Near(parent.position, spawned.transform.position);
		Assert.True(parent.rotation == spawned.transform.rotation);
		Assert.Null(spawned.transform.parent);
		spawner.ClearAll();
		Assert.False(spawned.activeSelf);

		before = Engine.objects.Count;
		// An unknown name only prints a message and creates no object.
		Assert.Contains("There's no particles prefab named", Capture(() => spawner.SpawnParticles("smoke", parent)));
		Assert.Equal(before, Engine.objects.Count);
	}

	[Fact]
	public void DeadAnimalsCapDespawnsOldestLandedFirst()
	{
		// A cap of two dead animals, and a terrain box 100 wide centered at the origin.
		new GameObject().AddComponent<GlobalConfigurationBehaviour>().maxDeadAnimals = 2;
		var dead = new GameObject().AddComponent<DeadAnimalsControllerBehaviour>();
		new GameObject { layer = LayerMask.NameToLayer("Terrain") }.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
		Func<float, float, GameObject> corpse = (y, fallAt) =>
		{
			var animator = new GameObject().AddComponent<Animator>();
			animator.transform.position = new Vector3(0f, y, 0f);
			dead.RegisterDeadAnimal(new DeadAnimalsControllerBehaviour.DeadAnimalInfo { animator = animator, startFallingAtTime = fallAt });
			return animator.gameObject;
		};

		// The corpse at y 10 with float.MaxValue never starts falling; the one at y -5 with a
		// start of 0 counts as landed.
		var falling = corpse(10f, float.MaxValue);
		var landed = corpse(-5f, 0f);
		Engine.Step(0.02f);
		Assert.True(falling.activeSelf && landed.activeSelf);
		// Over the cap, landed corpses go first, then the oldest falling one.
		var third = corpse(10f, float.MaxValue);
		// The third corpse puts the count over two: the landed one goes first although it is newer
		// than the falling one.
		Assert.True(!landed.activeSelf && falling.activeSelf && third.activeSelf);
		var fourth = corpse(10f, float.MaxValue);
		// With none landed, each new corpse despawns the oldest falling one.
		Assert.True(!falling.activeSelf && third.activeSelf && fourth.activeSelf);
		corpse(10f, float.MaxValue);
		Assert.True(!third.activeSelf && fourth.activeSelf);

		// Once all are despawned, a corpse object reused as a live animal is no longer tracked.
		dead.DespawnAll();
		fourth.SetActive(true);
		corpse(10f, float.MaxValue);
		corpse(10f, float.MaxValue);
		Assert.True(fourth.activeSelf);
	}

	[Fact]
	public void StartWarsModelAdSettings()
	{
		var model = new GameObject().AddComponent<StartWarsModel>();
		Assert.Equal((0f, 0), (model.AdProbabilityForState("pause"), model.AdMinSessionsForState("pause")));

		// Stored settings are "key=value" lines; the model is destroyed and made again so the new
		// one reads them.
		PlayerPrefs.SetString("model.start.wars", "ad.pause.probability=0.5\nad.pause.minsessions=3");
		Object.Destroy(model.gameObject);
		model = new GameObject().AddComponent<StartWarsModel>();
		Assert.Equal((0.5f, 3, 0), (model.AdProbabilityForState("pause"), model.AdMinSessionsForState("pause"), model.AdMinSessionsForState("game.over")));

		var unknown = (-1f, -1);
		// A stateId that matches no setting gives 0 and 0 and prints "No stateId" for each lookup.
		var log = Capture(() => unknown = (model.AdProbabilityForState("ad.pause"), model.AdMinSessionsForState("nope")));
		Assert.Equal((0f, 0), unknown);
		Assert.Contains("No stateId: ad.pause", log);
		Assert.Contains("No stateId: nope", log);
	}

	/// <summary>
	/// Up to 400 rounds of a 10 ms sleep and a 0.02 s engine step, about 4 s of real time, before
	/// the assert fails.
	/// </summary>
	static void Download(SafeModel model, Func<bool> done)
	{
		model.StartDownloadFromServer(new GameObject().AddComponent<MonoBehaviour>());
		for (int i = 0; i < 400 && !done(); i++) { Thread.Sleep(10); Engine.Step(0.02f); }
		Assert.True(done(), "download did not finish");
	}

	[Fact]
	public void SafeModelTakesServedValuesOfTheRightType()
	{
		var description = new ModelDescription(1);
		description.AddDescription("speed", 1.5f);
		description.AddDescription("lives", 3);
		// Port 0 has the system pick a free port; the listener is stopped so HttpListener can take
		// that port.
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/", requested = null;
		free.Stop();
		var server = new HttpListener();
		server.Prefixes.Add(url);
		server.Start();
		// The server answers a single request only, and is closed after the first download.
		Task.Run(() =>
		{
			var context = server.GetContext();
			requested = context.Request.Url.AbsolutePath;
			// "speed=abc" is not a float and "lives=1.5" not an int, so speed takes 2, lives keeps
			// 3 and the unknown key is dropped.
			var body = Encoding.UTF8.GetBytes("speed=abc\nspeed=2\nlives=1.5\nunknown=4\n");
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		});
		var model = new SafeModel("game", url, description, SafeModel.Mode.GET_CONTENT);
		// The download counts as done once it has stored its settings under "model.game".
		try { Download(model, () => PlayerPrefs.GetString("model.game") != ""); }
		finally { server.Close(); }
		Assert.Equal("/game", requested);
		Assert.DoesNotContain("unknown", PlayerPrefs.GetString("model.game"));
		var s = model.settings;
		Assert.Equal((2f, 3), (s.GetFloat("speed"), s.GetInt("lives")));

		// A new model starts from the kept values; a missing server keeps them and does not throw.
		s = (model = new SafeModel("game", url, description, SafeModel.Mode.GET_CONTENT)).settings;
		Assert.Equal((2f, 3), (s.GetFloat("speed"), s.GetInt("lives")));
		// Run inside Capture so the done test can read "Model download failed" from the log while
		// the download still runs.
		Capture(() => Download(model, () => log.ToString().Contains("Model download failed")));
		Assert.Equal((2f, 3), (s.GetFloat("speed"), s.GetInt("lives")));
	}

	[Fact]
	public void GameInputMergesTouchAndMouse()
	{
		var input = GameInput.get;
		Action<int, TouchPhase, float> touch = (finger, phase, x) =>
		{
			// Each call replaces all touches with one and runs the input's Update at once, without
			// stepping the engine.
			Input.touches = new[] { new Touch { fingerId = finger, phase = phase, position = new Vector2(x, 200f) } };
			input.Update();
		};
		Engine.Step(0.02f);
		// Clears whatever hold the first step left, so the first touch is a fresh start.
		input.ClearCurrentHold();
		touch(3, TouchPhase.Began, 100f);
		Assert.Equal((true, true, new Vector2(100f, 200f)), (input.started, input.holding, input.position));
		touch(3, TouchPhase.Moved, 150f);
		Assert.Equal((false, true, 150f), (input.started, input.holding, input.position.x));
		// Another finger ending does not end the hold; only finger 3 ending does.
		touch(4, TouchPhase.Ended, 160f);
		Assert.True(input.holding);
		touch(3, TouchPhase.Ended, 160f);
		Assert.False(input.holding);
		// The released finger no longer moves the pointer.
		touch(3, TouchPhase.Moved, 170f);
		Assert.Equal(150f, input.position.x);

		Input.touches = new Touch[0];
		// "Down" only on the frame it changes.
		Action<bool, float> mouse = (held, x) => { Input.mouseHeld = held; Input.mousePosition = new Vector3(x, 400f, 0f); input.Update(); Engine.Step(0.02f); };
		mouse(true, 300f);
		Assert.Equal((true, true, new Vector2(300f, 400f)), (input.started, input.holding, input.position));
		mouse(true, 310f);
		Assert.Equal((false, true, 310f), (input.started, input.holding, input.position.x));
		mouse(false, 320f);
		Assert.False(input.holding);
	}

	[Fact]
	public void DucksQuackRateFollowsDucksOnScreen()
	{
		// A whole game host, started here without GameTest.
		var host = new Host(false);
		var ducks = host.scene.root.transform.GetComponentInChildren<DucksSoundsEmitterBehaviour>();
		Func<uint, (float, float)> delaysWith = count => { SessionInfo.animalsOnScreen = count; host.Wait(0.1f); return (ducks.delayFrom, ducks.delayTo); };
		host.Wait(10);
		// Outside the gameplay the count is not read.
		Assert.Equal((ducks.delayFrom, ducks.delayTo), delaysWith(15));
		host.Click("Start");
		host.Click("OK");
		// FullRestart leaves every spawner off, as the stampede test asserts, so no animal spawns
		// during these waits.
		Gameplay.Animals.Spawners.SpawnersControllerBehaviour.get.FullRestart();
		ducks.playsPerSecondPerDuck = AnimationCurve.Linear(0f, 0f, 10f, 4f);
		// The curve gives 2 at five ducks; the delays asserted are its reciprocal 0.5 and that
		// times 1.35, while zero ducks give float.MaxValue for both.
		Assert.Equal((0.5f, 0.5f * 1.35f), delaysWith(5));
		Assert.Equal((float.MaxValue, float.MaxValue), delaysWith(0));
	}
}
