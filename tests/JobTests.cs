/*
 * Plays the game end to end through a Host that the GameTest base provides. Each test waits, taps,
 * clicks buttons or holds at screen points, then reads the state machine, the player's weapon, the
 * spawners, PlayerPrefs or printed output. Helpers turn an animal's world position into a screen
 * point so a tap can hit it. They also wait frame by frame, with a bound, for an animal or for the
 * player's death, so a test fails instead of hanging. Relaunch builds a second Host over the same
 * PlayerPrefs to check what survives a restart.
 */
using System;
using System.IO;
using System.Linq;
using GameUI.States;
using Gameplay;
using Gameplay.Animals;
using Gameplay.Animals.Spawners;
using Gameplay.Animals.Spawners.PathCalculators;
using Gameplay.Player;
using Locations;
using UnityEngine;
using Xunit;

/// <summary>One test per job of the game, played through the host.</summary>
public class JobTests : GameTest
{
	/// <summary>
	/// Reads the scene of the test's own host; a host made by Relaunch must be read through
	/// StateOf, since the static Relaunch cannot replace this scene.
	/// </summary>
	string State { get { return scene.stateMachine.currentState.stateName; } }
	WeaponBehaviour Weapon { get { return scene.player.weaponController.currentWeaponBehaviour; } }
	/// <summary>
	/// Single throws unless exactly one contextual popup carries that name, so a renamed or
	/// duplicated popup fails the test here.
	/// </summary>
	GameObject Popup(string name) { return scene.gameplay.contextualPopups.Single(p => p.name == name).gameObject; }

	static string StateOf(Host h) { return h.scene.stateMachine.currentState.stateName; }

	/// <summary>The app started again over the same PlayerPrefs: a new scene, reset as the base does.</summary>
	static Host Relaunch(bool developer = false)
	{
		// Only the engine is reset, not PlayerPrefs, unlike LibraryTests.Reset, so best score and
		// session counters written before carry into the new host.
		ResetEngine();
		return new Host(developer);
	}

	/// <summary>
	/// The z of the result is the depth in front of the camera; WaitFor needs it positive because a
	/// point behind the camera can still get x and y inside the bounds.
	/// </summary>
	Vector3 ScreenOf(Component c) { return scene.camera.WorldToScreenPoint(c.transform.position); }

	float Distance(Component c) { return Vector3.Distance(c.transform.position, scene.camera.transform.position); }

	/// <summary>Runs frames until a living animal of that kind is well inside the screen (left of the pause button).</summary>
	AnimalBehaviour WaitFor(GameObject kind, float seconds = 40f)
	{
		// The bound takes 60 frames a second, so the default 40 s allows 2400 waits before the
		// exception.
		for (int i = 0; i < seconds * 60; i++)
		{
			host.Wait(Host.FRAME);
			var found = scene.root.transform.GetComponentsInChildren<AnimalBehaviour>().FirstOrDefault(a =>
			{
				var p = ScreenOf(a);
				// Instantiate names a copy after its original plus "(Clone)", so only clones of
				// that prefab match; enabled drops animals already killed.
				return a.enabled && a.name == kind.name + "(Clone)" && p.z > 0 && p.x > 40 && p.x < 1150 && p.y > 40 && p.y < 690;
			});
			if (found != null) return found;
		}
		throw new Exception("no " + kind.name + " on screen within " + seconds + " s");
	}

	void Shoot(Component animal)
	{
		var p = ScreenOf(animal);
		// The tap goes to the animal's screen point of this frame, and callers assert the kill
		// straight after, with no wait in between.
		host.Tap(p.x, p.y);
	}

	/// <summary>
	/// Single throws unless exactly one BoxCollider is named "Fake Wall"; disabling it leaves the
	/// tap to find the animal by itself.
	/// </summary>
	void RemoveFakeWall() { scene.root.transform.GetComponentsInChildren<BoxCollider>().Single(b => b.name == "Fake Wall").enabled = false; }

	void WaitForDeath(int seconds = 40)
	{
		// Stops on the first frame the player is no longer alive; on timeout it returns quietly
		// and the caller's asserts fail.
		for (int i = 0; i < seconds * 60 && scene.player.isAlive; i++) host.Wait(Host.FRAME);
	}

	[Fact]
	public void LoadingGivesWayToTitleAfterTheAdTimeLimitOrAtOnceWithAnAd()
	{
		// With no ad available the title must come between 8.9 s and 9.1 s, so loading ends at a
		// limit lying in that window.
		host.Wait(8.9f);
		Assert.Equal("Loading Screen", State);
		host.Wait(0.2f);
		Assert.Equal("Title Screen", State);

		var next = Relaunch();
		try
		{
			next.Wait(1f);
			Assert.Equal("Loading Screen", StateOf(next));
			// An available ad ends loading within two frames, long before the time limit.
			Heyzap.HZInterstitialAd.unit.SetAvailableForTest(true);
			next.Wait(2 * Host.FRAME);
			Assert.Equal("Title Screen", StateOf(next));
		}
		finally { Heyzap.HZInterstitialAd.unit.SetAvailableForTest(false); }
	}

	[Fact]
	public void TitleShowsBestScoreOpensOtherGamesAndDebugAdsFollowsDeveloperMode()
	{
		host.Wait(9.5f);
		var title = (TitleScreenStateBehaviour)scene.stateMachine.currentState;
		Assert.False(title.goToDisableWhenNoBest.activeSelf);
		Assert.Equal(title.titleRectWithoutBestY, title.titleRect.anchoredPosition.y);
		// Without developer mode the Debug Ads button cannot be clicked, so Click reports false.
		Assert.False(host.Click("Debug Ads"));
		var said = LibraryTests.Capture(() => { host.Click("See Other Games"); host.Click("Start"); });
		Assert.Contains("Application.OpenURL: market://search?q=pub:Developer", said);
		Assert.Contains("Analytics: event: Title Screen / See Other Games /  / 0", said);

		// Written before the relaunch so that the new title screen reads a best score of 42 and
		// moves its title to the with-best position.
		PlayerPrefs.SetInt("bestScore", 42);
		var developer = Relaunch(true);
		developer.Wait(9.5f);
		title = (TitleScreenStateBehaviour)developer.scene.stateMachine.currentState;
		Assert.True(title.goToDisableWhenNoBest.activeSelf);
		Assert.Equal("42", title.bestScoreText.text);
		Assert.Equal(title.titleRectWithBestY, title.titleRect.anchoredPosition.y);
		Assert.Contains("Heyzap: mediation test suite", LibraryTests.Capture(() => Assert.True(developer.Click("Debug Ads"))));
	}

	[Fact]
	public void StartShowsOneLocationAndTheTutorialOnTheFirstThreeStartsOnly()
	{
		// Two earlier starts: this start shows the tutorial and makes the count 3; after the
		// relaunch, with 3 stored, Start goes straight to Gameplay and the count stays 3.
		PlayerPrefs.SetInt("sessionsPlayedBeforeTutoriala", 2);
		host.Wait(9.5f);
		// Start keeps the player's y of 7 and moves only x and z onto the one active location.
		scene.player.transform.position = new Vector3(123f, 7f, 456f);
		host.Click("Start");
		Assert.Equal("Tutorial", State);
		Assert.Equal(3, PlayerPrefs.GetInt("sessionsPlayedBeforeTutoriala"));
		var shown = LocationLoaderBehaviour.get.locations.Single(l => l.activeSelf).transform.position;
		Assert.Equal(new Vector3(shown.x, 7f, shown.z), scene.player.transform.position);
		host.Click("OK");
		Assert.Equal("Gameplay", State);

		var next = Relaunch();
		// With a zero ad download limit, loading ends within 0.1 s, as the following Wait relies
		// on.
		GlobalConfigurationBehaviour.get.tooMuchTimeOnAdsDownload = 0;
		next.Wait(0.1f);
		next.Click("Start");
		Assert.Equal("Gameplay", StateOf(next));
		Assert.Equal(3, PlayerPrefs.GetInt("sessionsPlayedBeforeTutoriala"));
	}

	[Fact]
	public void AnimalsFlyAPathEndToEndAndTheStampedeSpawnerRunsOnlyInAStampede()
	{
		scene.player.transform.position = new Vector3(0f, 20f, 0f);
		StartGame();
		// World position of a path's point i: point 0 is where a duck starts, point 1 where it
		// ends.
		Func<BezierPathCalculator, int, Vector3> end = (p, i) => p.transform.TransformPoint(p.pathPoints[i].position);
		Func<Vector3, Vector3, bool> near = (a, b) => Vector3.Distance(a, b) < 0.01f;
		AnimalBehaviour duck = null;
		BezierPathCalculator path = null;
		for (int i = 0; i < 1200 && duck == null; i++)
		{
			host.Wait(Host.FRAME);
			// The assignment inside the lambda records which path's start the found duck sits on,
			// so the end checked below belongs to that path.
			duck = scene.duckSpawner.GetComponentsInChildren<AnimalBehaviour>().FirstOrDefault(a => (path = scene.duckSpawner.pathsCalculators.FirstOrDefault(p => near(a.transform.position, end(p, 0)))) != null);
		}
		scene.duckSpawner.enabled = false; // so that no new duck reuses this one from the pool
		int framesAtTheEnd = 0;
		for (int i = 0; i < 1200 && duck.gameObject.activeSelf; i++)
		{
			// Counts frames the duck sits on the end point while still active: at most 2 means it
			// is deactivated within two frames of arriving.
			if (near(duck.transform.position, end(path, 1))) framesAtTheEnd++;
			host.Wait(Host.FRAME);
		}
		Assert.False(duck.gameObject.activeSelf);
		Assert.InRange(framesAtTheEnd, 0, 2);
		Assert.True(near(duck.transform.position, end(path, 1)));

		Assert.False(scene.stampedeSpawner.enabled);
		// A 1 s stampede: at 0.9 s only the stampede spawner runs, at 1.1 s it is off and the
		// three others are back on.
		SpawnersControllerBehaviour.get.PlayStampedeFor(1f);
		host.Wait(0.9f);
		Assert.True(scene.stampedeSpawner.enabled);
		Assert.False(scene.duckSpawner.enabled || scene.powerupSpawner.enabled || scene.angrySpawner.enabled);
		Assert.NotEmpty(scene.stampedeSpawner.GetComponentsInChildren<AnimalBehaviour>());
		host.Wait(0.2f);
		Assert.False(scene.stampedeSpawner.enabled);
		Assert.True(scene.duckSpawner.enabled && scene.powerupSpawner.enabled && scene.angrySpawner.enabled);

		// A full restart ends a running stampede: its end turns no spawner on.
		SpawnersControllerBehaviour.get.PlayStampedeFor(1f);
		// FullRestart straight after starting a stampede: 1.2 s later, past the stampede's end,
		// every spawner is still off.
		SpawnersControllerBehaviour.get.FullRestart();
		host.Wait(1.2f);
		Assert.False(scene.stampedeSpawner.enabled || scene.duckSpawner.enabled || scene.powerupSpawner.enabled || scene.angrySpawner.enabled);
	}

	[Fact]
	public void TheShipSwaysAroundWhereItStarted()
	{
		host.Wait(120f);
		// After two minutes of swaying the ship's local rotation is still within 10 degrees of
		// where it started.
		Assert.InRange(Quaternion.Angle(Quaternion.identity, FlyingControllerBehaviour.get.transform.localRotation), 0f, 10f);
	}

	[Fact]
	public void TapKillsTheAnimalUnderItSpendsARoundOnSkyAndNothingOverPause()
	{
		StartGame();
		// The kill costs a round: 6 become 5, the display follows, and animalsKilled counts 1.
		Shoot(WaitFor(scene.duckPrefab));
		Assert.Equal(1u, SessionInfo.animalsKilled);
		Assert.Equal("1", scene.gameplay.duckCountText.text);
		Assert.Equal(5u, Weapon.currentAmmo);
		Assert.Equal("5", scene.gameplay.ammoText.text);

		// A tap on empty sky at (100, 710) spends a round, 5 to 4, and kills nothing.
		host.Tap(100, 710);
		Assert.Equal(1u, SessionInfo.animalsKilled);
		Assert.Equal(4u, Weapon.currentAmmo);

		// A tap near the right edge, beyond WaitFor's x bound, fires nothing and leaves the state
		// at Gameplay.
		host.Tap(1230, 670);
		Assert.Equal(4u, Weapon.currentAmmo);
		Assert.Equal("Gameplay", State);

		// Where no fake wall lies under the touch, the weapon is not turned and the shot still counts.
		RemoveFakeWall();
		Shoot(WaitFor(scene.duckPrefab));
		Assert.Equal(2u, SessionInfo.animalsKilled);
	}

	[Fact]
	public void SixthShotStartsAReloadThatRefillsSixRounds()
	{
		StartGame();
		// Six empty-sky taps at x 100, 250 to 850 spend the whole six-round load.
		for (int i = 0; i < 6; i++) host.Tap(100 + 150 * i, 710);
		Assert.Equal(0u, Weapon.currentAmmo);
		Assert.True(Popup("Reload").activeSelf);
		host.Wait(0.8f);
		// After 0.8 s the reload has put back only part of its rounds, between 2 and 5.
		Assert.InRange(Weapon.currentAmmo, 2u, 5u);
		host.Tap(100, 710); // no shot: the reload still adds its six rounds
		host.Wait(2f);
		Assert.Equal(6u, Weapon.currentAmmo);
		Assert.Equal("6", scene.gameplay.ammoText.text);
		host.Tap(100, 710);
		Assert.Equal(5u, Weapon.currentAmmo);
	}

	[Fact]
	public void PowerupAnimalGivesTheRifleForTheStampedeDuration()
	{
		StartGame();
		Shoot(WaitFor(scene.powerupPrefab));
		Assert.Equal("Rifle", Weapon.weaponName);
		Assert.True(Popup("Herd Mode First Time").activeSelf);
		Assert.False(Popup("Herd Mode").activeSelf);
		Assert.False(scene.gameplay.ammoText.gameObject.activeSelf);
		Assert.True(scene.gameplay.powerupOverlay.activeSelf);
		// The rifle lasts between 8.4 s and 8.6 s after the kill, then the shotgun comes back with
		// its ammo text shown and the overlay hidden.
		host.Wait(8.4f);
		Assert.Equal("Rifle", Weapon.weaponName);
		host.Wait(0.2f);
		Assert.Equal("Shotgun", Weapon.weaponName);
		Assert.True(scene.gameplay.ammoText.gameObject.activeSelf);
		Assert.False(scene.gameplay.powerupOverlay.activeSelf);

		// A second powerup shows the regular "Herd Mode" popup rather than the first-time one.
		Shoot(WaitFor(scene.powerupPrefab));
		Assert.Equal("Rifle", Weapon.weaponName);
		Assert.True(Popup("Herd Mode").activeSelf);

		// A weapon name that no prefab carries keeps the rifle in hand.
		scene.player.weaponController.SetWeaponWithName("Laser");
		host.Wait(0.1f);
		Assert.True(Weapon.weaponName == "Rifle" && Weapon.gameObject.activeSelf);
		RemoveFakeWall();
		// Holding the rifle's trigger at the screen center for half a second prints no exception.
		Assert.DoesNotContain("Exception", LibraryTests.Capture(() => host.Hold(640, 540, 0.5f)));
	}

	[Fact]
	public void AngryAnimalSlowsTimeNearThePlayerAndKillsAtTheKillDistance()
	{
		// A best score of 5 that this run's final score of 2 must not overwrite.
		PlayerPrefs.SetInt("bestScore", 5);
		StartGame();
		Shoot(WaitFor(scene.duckPrefab));
		var angry = WaitFor(scene.angryPrefab);
		// Time slows once the angry animal comes near: the first frame timeScale leaves 1, it is 7
		// to 8 units from the camera.
		for (int i = 0; i < 1200 && Time.timeScale == 1f; i++) host.Wait(Host.FRAME);
		Assert.InRange(Distance(angry), 7f, 8f);
		host.Wait(0.5f);
		// Half a second later the slowdown has reached 0.2; killing the angry animal brings
		// timeScale back to 1 within 0.6 s.
		Assert.Equal(0.2f, Time.timeScale, 3);
		Shoot(angry);
		Assert.Equal(2u, SessionInfo.animalsKilled);
		host.Wait(0.6f);
		Assert.Equal(1f, Time.timeScale);

		angry = WaitFor(scene.angryPrefab);
		WaitForDeath();
		Assert.False(scene.player.isAlive);
		// An angry animal left alone kills the player once it is 2.5 to 3 units from the camera.
		Assert.InRange(Distance(angry), 2.5f, 3f);
		var gameOver = (GameOverStateBehaviour)scene.stateMachine.currentState;
		Assert.Equal("2", gameOver.scoreText.text);
		Assert.Equal("5", gameOver.bestScoreText.text);
		Assert.Equal(5, PlayerPrefs.GetInt("bestScore"));
	}

	[Fact]
	public void PauseFreezesTimeAndReturnResumesWithTheWeaponShown()
	{
		StartGame();
		var duck = WaitFor(scene.duckPrefab);
		// The first child of the weapon controller is taken as the weapon model that the pause
		// hides.
		var weaponModel = scene.player.weaponController.transform.GetChild(0).gameObject;
		host.Click("Pause");
		Assert.Equal("Pause", State);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(weaponModel.activeSelf);
		var at = duck.transform.position;
		host.Wait(1f);
		// With timeScale 0, a second of waiting leaves the duck exactly in place; after Return it
		// moves more than a unit in 0.2 s.
		Assert.Equal(0f, Vector3.Distance(at, duck.transform.position));

		host.Click("Return");
		Assert.Equal("Gameplay", State);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(weaponModel.activeSelf);
		host.Wait(0.2f);
		Assert.True(Vector3.Distance(at, duck.transform.position) > 1f);
	}

	[Fact]
	public void GameOverContinueShowsTheNewBestScoreOnTheTitle()
	{
		StartGame();
		Shoot(WaitFor(scene.duckPrefab));
		Shoot(WaitFor(scene.duckPrefab));
		WaitForDeath();
		// Two kills make a score of 2, which Continue carries to the title as the new best score.
		Assert.True(host.Click("Continue"));
		Assert.Equal("Title Screen", State);
		var title = (TitleScreenStateBehaviour)scene.stateMachine.currentState;
		Assert.True(title.goToDisableWhenNoBest.activeSelf);
		Assert.Equal("2", title.bestScoreText.text);
		Assert.Equal(title.titleRectWithBestY, title.titleRect.anchoredPosition.y);
	}

	[Fact]
	public void BackKeyReachesTheAdSdk()
	{
		// host.Back is passed as the action, so the ad SDK's printed reaction to the back key is
		// captured.
		Assert.Contains("Heyzap: back pressed", LibraryTests.Capture(host.Back));
	}
}
