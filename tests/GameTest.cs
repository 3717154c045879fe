using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh scene for each test, with a fixed random seed and empty PlayerPrefs.</summary>
public abstract class GameTest
{
	protected readonly Host host;
	protected GameScene scene { get { return host.scene; } }

	protected GameTest() : this(false) { }

	protected GameTest(bool developer)
	{
		PlayerPrefs.DeleteAll();
		ResetEngine();
		host = new Host(developer);
	}

	/// <summary>No objects, the fixed seed, normal time, a cleared session and no ad; PlayerPrefs stay.</summary>
	internal static void ResetEngine()
	{
		Engine.DestroyAll();
		Random.InitState(1);
		Time.timeScale = 1;
		Gameplay.SessionInfo.Clear();
		Heyzap.HZInterstitialAd.unit.SetAvailableForTest(false);
		Heyzap.HZVideoAd.unit.SetAvailableForTest(false);
	}

	/// <summary>From the loading screen through the title and the tutorial into the game.</summary>
	protected void StartGame()
	{
		host.Wait(10);
		host.Click("Start");
		host.Click("OK");
	}
}
