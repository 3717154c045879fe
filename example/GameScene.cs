// The host's part of the engine: builds in code the objects, components and values that the game's scene
// file would hold, since no engine loads a scene here. Build() hands back what a caller needs.
using System;
using System.Collections.Generic;
using Audio;
using Common.Crosspromo;
using Common.CameraControl;
using Common.RotationEffects;
using GameUI;
using GameUI.States;
using Gameplay;
using Gameplay.Animals;
using Gameplay.Animals.Spawners;
using Gameplay.Animals.Spawners.PathCalculators;
using Gameplay.Audio;
using Gameplay.Player;
using Locations;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Assembles the whole game object tree under one root that stays inactive while it is built. The
/// tree holds managers and audio, templates parked under an inactive Prefabs object, the player
/// with ship, camera and weapon holder, the animal spawners, two locations and a canvas of UI
/// states. Small static helpers create named children and add components, and each component's
/// fields are set in the setup passed to Add before anything else sees it. Parts built early are
/// handed to later ones, so order matters: the weapon loader and WeaponAnimator exist before the
/// player and the gameplay and pause states take them, and the StateMachine comes last so it can
/// gather every state.
/// </summary>
public class GameScene
{
	/// <summary>
	/// The scene root, left inactive by Build; Host activates it.
	/// </summary>
	public GameObject root;
	/// <summary>
	/// The StateMachine on the canvas; Host.Look reads its currentState.stateName.
	/// </summary>
	public StateMachine stateMachine;
	/// <summary>
	/// Host.Look reads this player's weaponController and isAlive.
	/// </summary>
	public PlayerBehaviour player;
	public Camera camera;
	public GameplayStateBehaviour gameplay;
	public BezierAnimalsSpawnerBehaviour duckSpawner, powerupSpawner, angrySpawner;
	public StampedeAnimalsSpawnerBehaviour stampedeSpawner;
	/// <summary>
	/// Animal templates under the inactive Prefabs object; the duck one feeds both the duck spawner
	/// and the stampede spawner.
	/// </summary>
	public GameObject duckPrefab, powerupPrefab, angryPrefab;

	/// <summary>
	/// SetParent with worldPositionStays false keeps the given position as local, so (0, 0, 60)
	/// under Player is 60 units ahead of the player's own origin. A null layer leaves the object's
	/// default layer.
	/// </summary>
	static GameObject Make(string name, Transform parent, Vector3 position = default(Vector3), string layer = null)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = position;
		if (layer != null) go.layer = LayerMask.NameToLayer(layer);
		return go;
	}

	/// <summary>
	/// Runs setup on the new component before returning it, so its fields are set before the caller
	/// or any enclosing setup sees it; setup may be omitted.
	/// </summary>
	static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
	{
		var component = go.AddComponent<T>();
		if (setup != null) setup(component);
		return component;
	}

	static BoxCollider Box(GameObject go, Vector3 size)
	{
		return Add<BoxCollider>(go, b => b.size = size);
	}

	/// <summary>
	/// The clip carries only a name; no sound data is attached.
	/// </summary>
	static SoundConfig Sound(string clip)
	{
		return new SoundConfig { clip = new AudioClip { name = clip } };
	}

	/// <summary>
	/// Linear curve from spawnsPerSecond at time 0 to one and a half times that at time 1. For
	/// example, Curve(0.5, 20) runs from 0.5 to 0.75 with nextDuration 20, and Curve(3, 5) runs
	/// from 3 to 4.5.
	/// </summary>
	static TimeScaledCurveInfo Curve(float spawnsPerSecond, float loopSeconds)
	{
		return new TimeScaledCurveInfo { curve = AnimationCurve.Linear(0f, spawnsPerSecond, 1f, spawnsPerSecond * 1.5f), nextDuration = loopSeconds };
	}

	static Text Label(string name, Transform parent, string text)
	{
		return Add<Text>(Make(name, parent), t => t.text = text);
	}

	/// <summary>
	/// The button's GameObject keeps the given name and its child label shows that same name, so
	/// Host.Click finds a button by the text it displays.
	/// </summary>
	static Button ButtonAt(string name, Transform parent, Vector2 position, Vector2 size)
	{
		var go = Make(name, parent);
		var rect = Add<RectTransform>(go);
		rect.anchoredPosition = position;
		rect.sizeDelta = size;
		Label("Label", go.transform, name);
		return Add<Button>(go);
	}

	/// <summary>
	/// Each state's window is its own Animator child; GameOverStateBehaviour fires its Show trigger
	/// on start.
	/// </summary>
	static Animator Window(Transform parent)
	{
		return Add<Animator>(Make("Window", parent));
	}

	/// <summary>The whole scene, inactive until activated, like a scene that is being loaded.</summary>
	public static GameScene Build(bool developer)
	{
		var scene = new GameScene();
		var root = scene.root = new GameObject("Scene");
		// Kept inactive until Host calls SetActive(true), so all the setup below is finished
		// before the scene runs.
		root.SetActive(false);
		var prefabs = Make("Prefabs", root.transform);
		// Stays inactive even once the root is active, so the templates placed here (crosspromo
		// icon, particles, weapons, animals) never run on their own.
		prefabs.SetActive(false);

		// Managers.
		var managers = Make("Managers", root.transform);
		Add<GlobalConfigurationBehaviour>(managers, c =>
		{
			c.spawnersRotationFactor = 0.5f;
			c.spawnersRotationDuration = 1f;
			c.angryAnimalsTimeMultiplierConfiguration = new TimeManagerBehaviour.TimeScaleMultiplierInfo { timeScale = 0.2f, easeInDuration = 0.3f, holdDuration = 1.5f, easeOutDuration = 0.5f };
		});
		Add<TimeManagerBehaviour>(managers);
		Add<StartWarsModel>(managers);
		Add<StartWarsStats>(managers);
		Add<GlobalGameControllerBehaviour>(managers);
		Add<RealtimeDelayDelegator>(managers);
		Add<PowerupsManagerBehaviour>(managers);
		Add<DeadAnimalsControllerBehaviour>(managers);
		// The developer flag given to Build reaches the game only through this component.
		Add<DeveloperModeBehaviour>(managers, d => d.isDeveloper = developer);
		var crosspromoIcon = Make("Crosspromo Icon", prefabs.transform);
		Label("Label", crosspromoIcon.transform, "More games!");
		Add<CrosspromoManager>(managers, c => c.iconPrefab = crosspromoIcon);

		var sounds = Make("Sounds", root.transform);
		for (int i = 0; i < 4; i++) Add<AudioSource>(sounds);
		Add<SoundsManagerBehaviour>(sounds);
		var music = Make("Music", root.transform);
		Add<AudioSource>(music, a => a.clip = new AudioClip { name = "music" });
		Add<MusicManagerBehaviour>(music);
		Add<DucksSoundsEmitterBehaviour>(Make("Ducks Sounds", root.transform), d => d.soundConfig = Sound("quack"));

		// Particles.
		var particles = new List<GameObject>();
		// Two particle templates, explosion first, and the list handed to
		// ParticlesSpawnerBehaviour keeps that order; only explosion gets a sound on enable.
		foreach (var name in new[] { "explosion", "enemyBlast" })
		{
			var go = Make(name, prefabs.transform);
			Add<ParticleSystem>(go);
			if (name == "explosion") Add<PlaySoundOnEnableBehaviour>(go, s => s.soundConfig = Sound("explosion"));
			particles.Add(go);
		}
		Add<ParticlesSpawnerBehaviour>(managers, p => p.particlesPrefabs = particles);

		// Player, ship, camera and weapon.
		var playerObject = Make("Player", root.transform);
		var ship = Make("Ship", playerObject.transform);
		Add<FlyingControllerBehaviour>(ship, f => f.randomRotationModifier = new LerpRotationEffect { duration = 2f, overrideMode = RotationEffect.OverrideMode.ABSOLUTE });
		// The camera hangs under the ship, so it follows whatever moves or turns the ship.
		var cameraObject = Make("Main Camera", ship.transform);
		// Tagged MainCamera, the tag Unity's Camera.main looks for.
		cameraObject.tag = "MainCamera";
		scene.camera = Add<Camera>(cameraObject);
		Add<Skybox>(cameraObject, s => s.material = new Material { name = "skybox" });
		Add<Animator>(cameraObject);
		Add<CameraControllerBehaviour>(cameraObject);
		Add<StartWarsCameraManager>(cameraObject, m =>
		{
			m.tapRotateModifier = new SlerpRotationEffect { duration = 0.3f, overrideMode = RotationEffect.OverrideMode.ABSOLUTE, intensity = 0.2f };
			m.tapScreenShakeModifier = new ShakeRotationModifier { shakeDuration = 0.2f, intensity = 0.05f };
			m.holdScreenShakeModifier = new ShakeRotationModifier { shakeDuration = 0.1f, intensity = 0.02f };
			m.randomRotationModifier = new SlerpRotationEffect { duration = 4f, overrideMode = RotationEffect.OverrideMode.RELATIVE, intensity = 0.05f };
			m.deathConstRotateModifier = new ConstRotationModifier { constAngle = 30f };
			m.additionalShakeModifier = new ShakeRotationModifier { shakeDuration = 0.5f, intensity = 0.1f };
		});
		// One unit ahead of the ship; its 1×1×1 box becomes the player's
		// angryAnimalsDestinationCollider below.
		var destination = Make("Angry Animals Destination", ship.transform, new Vector3(0f, 0f, 1f));
		// A 1000×1000×1 collider on the FakeWall layer, 60 units ahead of the player. It sits
		// under Player, not Ship, so it does not turn with the ship.
		var fakeWall = Make("Fake Wall", playerObject.transform, new Vector3(0f, 0f, 60f), "FakeWall");
		Box(fakeWall, new Vector3(1000f, 1000f, 1f));

		var weapons = new List<GameObject>();
		// false then true: the Shotgun template is built and listed first, the Rifle second.
		foreach (var rifle in new[] { false, true })
		{
			var weapon = Make(rifle ? "Rifle" : "Shotgun", prefabs.transform);
			var model = Make("Model", weapon.transform);
			var muzzle = Make("Muzzle", model.transform, new Vector3(0f, 0f, 1f));
			Add<Animator>(weapon);
			Add<PlaySoundFromAnimationBehaviour>(weapon, s => s.soundConfig = Sound("reload"));
			Add<WeaponBehaviour>(weapon, w =>
			{
				// Taken from the template's name while building, so it reads Shotgun or Rifle,
				// which Host.Look prints.
				w.weaponName = weapon.name;
				// The Rifle is automatic with ammoCapacity 0. The Shotgun shoots and reloads with
				// 6, matching the Ammo label's initial "6".
				w.shootType = rifle ? WeaponBehaviour.ShootType.AUTOMATIC_NO_RELOAD : WeaponBehaviour.ShootType.SHOOT_AND_RELOAD;
				w.ammoCapacity = rifle ? 0u : 6u;
				w.shootAudioClip = new AudioClip { name = weapon.name + " shot" };
				w.reloadClip = new AudioClip { name = "reload" };
				w.transformsToRotateInYAxis = new[] { weapon.transform };
				w.transformsToRotateInAllAxises = new[] { model.transform };
				// The muzzle, one unit ahead of the model, carries the shooting particles.
				w.shootParticles = new[] { Add<ParticleSystem>(muzzle) };
			});
			Add<WeaponAnimatorHost>(weapon);
			weapons.Add(weapon);
		}
		// The weapon holder sits under the camera at offset (0.5, -0.5, 1) and receives the weapon
		// templates through WeaponLoaderBehaviour.
		var weaponObject = Make("Weapon", cameraObject.transform, new Vector3(0.5f, -0.5f, 1f));
		Add<AudioSource>(weaponObject);
		Add<SimpleSlerpRotationBehaviour>(weaponObject);
		// This one WeaponAnimator is shared: the gameplay and pause states both get it through
		// BuildUserInterface.
		var weaponAnimator = Add<WeaponAnimator>(weaponObject, a => a.pingPongLength = 0.05f);
		var loader = Add<WeaponLoaderBehaviour>(weaponObject, l => l.weaponPrefabs = weapons);
		scene.player = Add<PlayerBehaviour>(playerObject, p =>
		{
			// The loader built above becomes the player's weapon controller; Host.Look reads its
			// currentWeaponBehaviour.
			p.weaponController = loader;
			p.angryAnimalsDestinationCollider = Box(destination, Vector3.one);
		});

		// Animals.
		scene.duckPrefab = Animal<AnimalBehaviour>("duck", prefabs.transform);
		scene.powerupPrefab = Animal<PowerupAnimalBehaviour>("powerup", prefabs.transform);
		scene.angryPrefab = Animal<AngryAnimalBehaviour>("angry", prefabs.transform);

		// Spawners, in front of the player: paths are in the spawners' local space.
		var spawners = Make("Spawners", playerObject.transform);
		Add<SimpleSlerpRotationBehaviour>(spawners);
		// Duck spawner: two paths, so allowRevertedPaths comes out true, and minAnimals 0.
		scene.duckSpawner = Spawner(spawners.transform, "Duck Spawner", scene.duckPrefab, Curve(0.5f, 20f), 0,
			Path(new Vector3(-40f, 5f, 35f), new Vector3(10f, 5f, 0f), new Vector3(40f, 8f, 35f), new Vector3(10f, 0f, 0f)),
			Path(new Vector3(-35f, 15f, 45f), new Vector3(10f, -5f, 0f), new Vector3(35f, 10f, 40f), new Vector3(10f, 5f, 0f)));
		// Powerup spawner: a single path from right to left, with minAnimals 2.
		scene.powerupSpawner = Spawner(spawners.transform, "Powerup Spawner", scene.powerupPrefab, Curve(0.1f, 30f), 2,
			Path(new Vector3(40f, 10f, 30f), new Vector3(-10f, 0f, 0f), new Vector3(-40f, 12f, 30f), new Vector3(-10f, 0f, 0f)));
		// Angry spawner: one path from 60 units ahead that ends at Vector3.zero, the Spawners
		// object's own origin.
		scene.angrySpawner = Spawner(spawners.transform, "Angry Spawner", scene.angryPrefab, Curve(0.05f, 60f), 0,
			Path(new Vector3(0f, 10f, 60f), new Vector3(0f, -5f, -10f), Vector3.zero, new Vector3(0f, 0f, -5f)));
		// Stampede spawn boxes of 2×10×10 sit at (-40, 5, 35), where the first duck path starts,
		// and at its mirror (40, 5, 35).
		var stampedeObject = Make("Stampede Spawner", spawners.transform);
		var left = Make("Left", stampedeObject.transform, new Vector3(-40f, 5f, 35f));
		var right = Make("Right", stampedeObject.transform, new Vector3(40f, 5f, 35f));
		scene.stampedeSpawner = Add<StampedeAnimalsSpawnerBehaviour>(stampedeObject, s =>
		{
			s.nextAnimalPrefab = scene.duckPrefab;
			s.nextSpawningCurveInfo = Curve(3f, 5f);
			s.spawnLeftCollider = Box(left, new Vector3(2f, 10f, 10f));
			s.spawnRightCollider = Box(right, new Vector3(2f, 10f, 10f));
		});
		// Only the stampede spawner is listed here; the three Bezier spawners are not.
		Add<SpawnersControllerBehaviour>(spawners, c => c.stampedeSpawners = new AnimalsSpawnerBehaviour[] { scene.stampedeSpawner });

		// Locations, each with its terrain.
		var locations = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			locations[i] = Make("Location " + (i + 1), root.transform, new Vector3(i * 500f, 0f, i * 500f));
			Box(Make("Terrain", locations[i].transform, new Vector3(0f, -30f, 0f), "Terrain"), new Vector3(1000f, 1f, 1000f));
		}
		Add<LocationLoaderBehaviour>(managers, l => l.locations = locations);

		// The UI is built last because the gameplay and pause states need the weaponAnimator made
		// above.
		BuildUserInterface(scene, root.transform, weaponAnimator);
		return scene;
	}

	/// <summary>
	/// The template root gets the Animal layer, a Rigidbody and a 2×2×2 box collider. The visible
	/// parts sit on a Model child, and the die sound is named after the animal.
	/// </summary>
	static GameObject Animal<T>(string name, Transform prefabs) where T : AnimalBehaviour
	{
		var animal = Make(name, prefabs, default(Vector3), "Animal");
		var model = Make("Model", animal.transform);
		Add<Renderer>(model, r => r.sharedMaterial = new Material { name = name });
		Add<Animator>(model);
		Add<PausableAnimatorBehaviour>(model);
		Add<Rigidbody>(animal);
		var behaviour = Add<T>(animal, a =>
		{
			a.transformToSpawnBlasterFrom = animal.transform;
			a.colliders = new Collider[] { Box(animal, new Vector3(2f, 2f, 2f)) };
			a.dieSoundConfig = Sound(name + " dies");
		});
		// Subclass fields are filled after the shared setup, which sees T only as an
		// AnimalBehaviour. Powerups get an outline controller on the model, and angry animals
		// randomly rotate their model.
		if (behaviour is PowerupAnimalBehaviour powerup) powerup.outlineController = Add<OutlineMaterialControllerBehaviour>(model);
		if (behaviour is AngryAnimalBehaviour angry) angry.transformToRandomlyRotate = model.transform;
		return animal;
	}

	/// <summary>
	/// Creates the path object with no parent; Spawner later moves it under the Spawners object.
	/// The path has two points, each with a position and a tangentPosition.
	/// </summary>
	static BezierPathCalculator Path(Vector3 start, Vector3 startTangent, Vector3 end, Vector3 endTangent)
	{
		var path = new GameObject("Path").AddComponent<BezierPathCalculator>();
		path.pathPoints = new List<BezierPathCalculator.PathPoint>
		{
			new BezierPathCalculator.PathPoint { position = start, tangentPosition = startTangent },
			new BezierPathCalculator.PathPoint { position = end, tangentPosition = endTangent }
		};
		return path;
	}

	static BezierAnimalsSpawnerBehaviour Spawner(Transform parent, string name, GameObject prefab, TimeScaledCurveInfo curve, uint minAnimals, params BezierPathCalculator[] paths)
	{
		// Not under the spawner itself: a restart despawns every child of the spawner.
		var go = Make(name, parent);
		// worldPositionStays false puts each path at the parent's origin, so its points stay in
		// the Spawners object's local space.
		foreach (var path in paths) path.transform.SetParent(parent, false);
		return Add<BezierAnimalsSpawnerBehaviour>(go, s =>
		{
			s.nextAnimalPrefab = prefab;
			s.nextSpawningCurveInfo = curve;
			s.curveFactorAdditionPerLoop = 0.1f;
			// Reversed paths are allowed only with more than one path: the duck spawner's two give
			// true, the single-path spawners false.
			s.allowRevertedPaths = paths.Length > 1;
			s.minAnimalsOnScreenToSpawn = minAnimals;
			s.pathsCalculators = new List<BezierPathCalculator>(paths);
		});
	}

	static void BuildUserInterface(GameScene scene, Transform root, WeaponAnimator weaponAnimator)
	{
		var canvas = Make("Canvas", root);
		var black = Make("Black Background", canvas.transform);
		Add<Image>(black, i => i.color = new Color(0f, 0f, 0f, 0.7f));
		// The black background starts hidden; BlackBackgroundControllerBehaviour shows and hides
		// it, as GameOverStateBehaviour does on start and finish.
		black.SetActive(false);
		Add<BlackBackgroundControllerBehaviour>(canvas, b => b.background = black);
		Add<VignettingControllerBehaviour>(canvas, v => v.vignetteImages = new[] { Add<Image>(Make("Vignette", canvas.transform)) });
		// These and the other literal vectors below are anchoredPosition and sizeDelta values
		// given to ButtonAt.
		var center = new Vector2(640f, 360f);
		var size = new Vector2(300f, 80f);

		var loading = Make("Loading Screen", canvas.transform);
		Label("Loading", loading.transform, "Loading...");
		// Each stateName is its object's name, so names such as "Title Screen" are what
		// ChangeStateTo and startingStateName must use.
		Add<LoadingScreenStateBehaviour>(loading, s => { s.stateName = loading.name; s.debugText = Label("Debug Text", loading.transform, ""); });

		var title = Make("Title Screen", canvas.transform);
		var titleText = Make("Title", title.transform);
		Label("Label", titleText.transform, "SHOOT THE FLOCK");
		var best = Make("Best Score", title.transform);
		Label("Best Label", best.transform, "Best:");
		var pivot = Make("Crosspromo Pivot", title.transform);
		// The Best Score object is handed over for disabling when there is no best. The title's Y
		// is 560 without a best and 600 with one.
		Add<TitleScreenStateBehaviour>(title, s =>
		{
			s.stateName = title.name;
			s.seeOtherGamesURLAndroid = "market://search?q=pub:Developer";
			s.seeOtherGamesURLiOS = "itms-apps://itunes.com/apps/developer";
			s.goToDisableWhenNoBest = best;
			s.bestScoreText = Label("Best Score Text", best.transform, "");
			s.startButton = ButtonAt("Start", title.transform, center, size);
			s.seeOtherGamesButton = ButtonAt("See Other Games", title.transform, center - new Vector2(0f, 100f), size);
			s.debugAdsButton = ButtonAt("Debug Ads", title.transform, new Vector2(100f, 50f), size);
			s.titleRect = Add<RectTransform>(titleText);
			s.titleRectWithoutBestY = 560f;
			s.titleRectWithBestY = 600f;
			s.crosspromoPivot = Add<RectTransform>(pivot);
			s.windowAnimatorToShowOnStart = Window(title.transform);
		});

		var tutorial = Make("Tutorial", canvas.transform);
		Label("Help", tutorial.transform, "Tap the animals to shoot them. Don't let the angry ones reach you!");
		Add<TutorialStateBehaviour>(tutorial, s =>
		{
			s.stateName = tutorial.name;
			s.okButton = ButtonAt("OK", tutorial.transform, center, size);
			s.windowAnimatorToShowOnStart = Window(tutorial.transform);
		});

		var gameplay = Make("Gameplay", canvas.transform);
		var overlay = Make("Powerup Overlay", gameplay.transform);
		Label("Label", overlay.transform, "HERD MODE");
		overlay.SetActive(false);
		var popups = new List<Animator>();
		// Three popups start inactive, and their Animators land in contextualPopups in this order:
		// Reload, Herd Mode, Herd Mode First Time.
		foreach (var name in new[] { "Reload", "Herd Mode", "Herd Mode First Time" })
		{
			var popup = Make(name, gameplay.transform);
			Label("Label", popup.transform, name == "Reload" ? "Reload!" : name == "Herd Mode" ? "Herd mode!" : "Herd mode! Hold to fire the rifle");
			Add<PopupAnimationHost>(popup);
			popups.Add(Add<Animator>(popup));
			popup.SetActive(false);
		}
		var duckCount = Make("Duck Count", gameplay.transform);
		scene.gameplay = Add<GameplayStateBehaviour>(gameplay, s =>
		{
			s.stateName = gameplay.name;
			// The counter starts at "0" and the ammo label at "6"; Host.Look lists every non-empty
			// Text, so both show up there.
			s.duckCountText = Add<Text>(duckCount, t => t.text = "0");
			s.duckCountAnimator = Add<Animator>(duckCount);
			s.ammoText = Label("Ammo", gameplay.transform, "6");
			s.contextualPopups = popups.ToArray();
			s.powerupOverlay = overlay;
			s.pauseButton = ButtonAt("Pause", gameplay.transform, new Vector2(1230f, 670f), new Vector2(80f, 80f));
			s.weaponAnimator = weaponAnimator;
		});

		var pause = Make("Pause", canvas.transform);
		Label("Paused", pause.transform, "Paused");
		Add<PauseStateBehaviour>(pause, s =>
		{
			s.stateName = pause.name;
			s.returnButton = ButtonAt("Return", pause.transform, center, size);
			s.windowAnimatorToShowOnStart = Window(pause.transform);
			s.weaponAnimator = weaponAnimator;
		});

		var gameOver = Make("Game Over", canvas.transform);
		Label("Game Over Label", gameOver.transform, "Game Over");
		Add<GameOverStateBehaviour>(gameOver, s =>
		{
			s.stateName = gameOver.name;
			s.scoreText = Label("Score", gameOver.transform, "");
			s.bestScoreText = Label("Best", gameOver.transform, "");
			s.windowAnimatorToShowOnStart = Window(gameOver.transform);
			s.returnButton = ButtonAt("Continue", gameOver.transform, center, size);
		});

		// Added last so that GetComponentsInChildren(true), which includes inactive children,
		// finds all six state objects built above. startingStateName must match the loading
		// object's name.
		scene.stateMachine = Add<StateMachine>(canvas, m =>
		{
			m.googleAnalitycs = Add<GoogleAnalyticsV3>(canvas);
			m.startingStateName = "Loading Screen";
			m.states = new List<StateBehaviour>(canvas.transform.GetComponentsInChildren<StateBehaviour>(true));
		});
	}
}
