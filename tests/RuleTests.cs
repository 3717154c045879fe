/*
 * Tests gameplay rules one area at a time: easing curves, MinMax ranges, path calculators,
 * rotation effect stacking, time-scale multipliers, spawn pooling, state machine queues and ad
 * gating. Each test builds its own objects and uses Engine.Step to advance simulated time. It then
 * asserts on the results, often with a tolerance. Output from Debug logging is gathered through
 * Capture, so warnings and ad decisions can be asserted as text.
 */
using System;
using System.Collections.Generic;
using Common.RotationEffects;
using Common.Spawning;
using GameUI.States;
using Gameplay;
using Gameplay.Animals.Spawners.PathCalculators;
using Heyzap;
using UnityEngine;
using Xunit;
using static LibraryTests;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using E = Easing.EasingType;
using Mode = Common.RotationEffects.RotationEffect.OverrideMode;
using Point = Gameplay.Animals.Spawners.PathCalculators.BezierPathCalculator.PathPoint;
using Info = TimeManagerBehaviour.TimeScaleMultiplierInfo;

public class RuleTests
{
	/// <summary>
	/// xUnit makes a new instance for every test, so Reset runs before each one. Static state such
	/// as Time.timeScale, PlayerPrefs and RecordingState.log is shared across tests.
	/// </summary>
	public RuleTests() { LibraryTests.Reset(); }

	/// <summary>
	/// Compares by the angle between two rotations rather than by components, so q and -q count as
	/// equal; the default tolerance is 0.1 degrees.
	/// </summary>
	static void Close(Quaternion expected, Quaternion actual, float degrees = 0.1f)
	{
		Assert.InRange(Quaternion.Angle(expected, actual), 0f, degrees);
	}

	static Quaternion Turn(float angle, Vector3 axis) { return Quaternion.AngleAxis(angle, axis); }

	[Fact]
	public void EasingCurves()
	{
		// type, current, length, expected
		var cases = new (E, float, float, float)[]
		{
			(E.CONST, 0.5f, 3f, 3f), (E.LINEAR, 0.5f, 2f, 0.25f), (E.LINEAR, 2f, 2f, 1f),
			(E.EASE_IN, 1f, 2f, 0.125f), (E.EASE_IN, 2f, 2f, 1f), (E.EASE_OUT, 0f, 2f, 0f), (E.EASE_OUT, 1f, 2f, 0.875f),
			(E.EASE_IN_OUT, 0.25f, 1f, 0.0625f), (E.EASE_IN_OUT, 0.5f, 1f, 0.5f), (E.EASE_IN_OUT, 0.75f, 1f, 0.9375f),
			(E.EASE_IN_EXPO, 0f, 4f, 1f / 1024f), (E.EASE_IN_EXPO, 4f, 4f, 1f),
			(E.EASE_OUT_EXPO, 0f, 2f, 0f), (E.EASE_OUT_EXPO, 1f, 2f, 0.96875f), (E.EASE_OUT_EXPO, 2f, 2f, 1f - 1f / 1024f)
		};
		// The expected values follow the curve shapes: LINEAR at 0.5 of 2 is 0.25; EASE_IN at 1 of
		// 2 is 0.5³ = 0.125 and EASE_OUT is 1 - 0.125. CONST returns the length itself (3).
		// EASE_IN_EXPO at 0 gives 2⁻¹⁰ rather than 0.
		foreach (var (type, current, length, expected) in cases)
			Assert.Equal(expected, Easing.ease(type, current, length), 0.00001f);
	}

	[Fact]
	public void MinMaxSegmentsAndBounds()
	{
		var range = new MinMax { Min = 10, Max = 20 };
		// With 4 segments of width 2.5, the upper bound 20 falls in the last index, 3, not in a
		// fifth segment.
		Assert.Equal(3, range.segment(4, 20f));
		int current;
		int? neighbor;
		// 12 is 2 into the first 2.5-long segment: 0.5 from the next border, which is nearer.
		foreach (var (value, segment, border, next) in new[] { (12f, 0, 0.5f, (int?)1), (16f, 2, 1f, 1), (11f, 0, 1f, null), (19.5f, 3, 0.5f, null) })
		{
			// 16 is 6 in, so segment 2 (15..17.5); it is 1 from 15 and 1.5 from 17.5, so the
			// nearer border leads to segment 1. For 11 and 19.5 the nearer border is the range's
			// outer edge, so there is no neighbor.
			Assert.Equal(segment, range.segment(4, value));
			Assert.Equal(border, range.segmentBorderDistance(4, value), 0.0001f);
			range.segmentAndNeighbor(4, value, out current, out neighbor);
			Assert.Equal((segment, next), (current, neighbor));
		}

		var included = new MinMax();
		included.Include(5f);
		included.Include(-3f);
		Assert.Equal((-3f, 5f), (included.Min, included.Max));
		MinMax? optional = null;
		// On a null range, the first value creates a range collapsed to that value; later values
		// only widen it.
		MinMax.IncludeOptional(ref optional, 7f);
		Assert.Equal((7f, 7f), (optional.Value.Min, optional.Value.Max));
		MinMax.IncludeOptional(ref optional, 9f);
		MinMax.IncludeOptional(ref optional, 3f);
		Assert.Equal((3f, 9f), (optional.Value.Min, optional.Value.Max));

		MinMax uneven = new MinMax { Min = -3, Max = 2 }, even = new MinMax { Min = -2, Max = 2 };
		// absMin is the bound with the smaller magnitude and absMax the one with the larger, both
		// keeping their sign. On a tie (-2..2), absMin is the positive bound.
		Assert.Equal((2f, -3f, 2f, -2f), (uneven.absMin, uneven.absMax, even.absMin, even.absMax));

		MinMaxOptional atLeast = new MinMaxOptional { Min = 5f }, atMost = new MinMaxOptional { Max = 5f };
		// A bound that is not set leaves that side open. The set bound allows a small tolerance:
		// 4.99995 passes a Min of 5, but 4.999 fails.
		Assert.True(atLeast.containsRequirement(4.99995f) && atLeast.containsRequirement(1000f) && !atLeast.containsRequirement(4.999f));
		Assert.True(atMost.containsRequirement(5.00005f) && atMost.containsRequirement(-1000f) && !atMost.containsRequirement(5.01f));

		// Rounding widens outward, flooring Min and ceiling Max: 2.5..3.5 gives 2..4. An unset
		// bound stays null.
		var rounded = new MinMaxOptional { Min = 2.5f, Max = 3.5f }.round();
		Assert.Equal(((uint?)2, (uint?)4), (rounded.Min, rounded.Max));
		rounded = new MinMaxOptional { Max = 1.6f }.round();
		Assert.Equal((null, (uint?)2), (rounded.Min, rounded.Max));
	}

	[Fact]
	public void BezierPathInWorldSpace()
	{
		// Path points are local to the transform. The 90° yaw maps local x to world -z, so the
		// expected points are transformed the same way.
		var path = new GameObject().AddComponent<BezierPathCalculator>();
		var t = path.transform;
		t.position = new Vector3(10f, -2f, 5f);
		t.rotation = Quaternion.Euler(0f, 90f, 0f);
		// Two symmetric arches: up from 0 to 6, down from 6 to 12.
		Func<float, float, Point> point = (x, up) => new Point { position = new Vector3(x, 0f, 0f), tangentPosition = new Vector3(0f, up, 0f) };
		path.pathPoints = new List<Point> { point(0f, 3f), point(6f, -3f), point(12f, 3f) };
		// One step lets the component run its Unity start-up before it is queried.
		Engine.Step(0.02f);
		// 2.25 is the midpoint height of a cubic Bezier whose two inner controls sit 3 above the
		// chord: (0 + 3·3 + 3·3 + 0) / 8.
		Vector3 top = t.TransformPoint(new Vector3(3f, 2.25f, 0f)), bottom = t.TransformPoint(new Vector3(9f, -2.25f, 0f));
		Vector3 middle = t.TransformPoint(new Vector3(6f, 0f, 0f)), end = t.TransformPoint(new Vector3(12f, 0f, 0f));
		// The integer part of t picks the segment and the fraction picks the position in it, so
		// 1.5 is halfway along the second arch.
		Near(t.position, path.GetPositionByT(0f));
		Near(top, path.GetPositionByT(0.5f));
		Near(bottom, path.GetPositionByT(1.5f));
		Near(end, path.GetPositionByT(2f));

		// distance is arc length. It must be longer than the 6-unit chord, and by symmetry half of
		// it is one arch and a quarter of it is the apex.
		float arch = path.distance / 2;
		Assert.InRange(arch, 6f, 9f);
		Near(t.position, path.GetPositionByDistance(0f));
		Near(top, path.GetPositionByDistance(arch / 2));
		Near(middle, path.GetPositionByDistance(arch));
		Near(bottom, path.GetPositionByDistance(arch * 1.5f));
		// A distance past the end is expected to clamp to the last point.
		Near(end, path.GetPositionByDistance(path.distance + 5f));
	}

	[Fact]
	public void SinusoidalPathAroundStraightLine()
	{
		// The configuration is created before the path, which reads its wave settings.
		var config = new GameObject().AddComponent<GlobalConfigurationBehaviour>();
		config.powerupStampedeSinusMultiplier = 2f;
		config.powerupStampedeSinusLength = 4f;
		Vector3 start = new Vector3(1f, 2f, 3f), target = new Vector3(7f, 2f, 11f);
		var path = new SinusoidalPathCalculator(start, target);
		// The path length is the straight-line distance: the offset (6, 0, 8) has length 10.
		Assert.Equal(10f, path.distance, 0.0001f);
		Func<float, Vector3> offset = d => path.GetPositionByDistance(d) - Vector3.Lerp(start, target, d / 10f);
		for (float d = 0; d <= 10f; d += 0.25f)
		{
			Vector3 o = offset(d), quarter = offset(d + 1f);
			// The wave only moves the point vertically, so x and z stay on the straight line.
			Assert.InRange(Mathf.Abs(o.x) + Mathf.Abs(o.z), 0f, 1e-3f);
			// A wave is sinusLength long: a quarter wave on, sin² + cos² gives the multiplier².
			Assert.Equal(4f, o.y * o.y + quarter.y * quarter.y, 0.001f);
		}
	}

	/// <summary>
	/// A stub effect that returns a constant rotation with a chosen mode and intensity.
	/// </summary>
	class Fixed : RotationEffect
	{
		Mode fixedMode;
		Quaternion rotation;
		public Fixed(Mode mode, Quaternion rotation, float intensity = 1f) { fixedMode = mode; this.rotation = rotation; this.intensity = intensity; }
		public override Mode mode { get { return fixedMode; } }
		public override Quaternion GetCurrentRotation() { return rotation; }
	}

	[Fact]
	public void RotationEffectsStackBySlot()
	{
		var controller = new RotationEffectsController(true);
		Fixed yaw = new Fixed(Mode.RELATIVE, Turn(90f, Vector3.up), 0.5f), pitch = new Fixed(Mode.RELATIVE, Turn(60f, Vector3.right));
		controller.AddModifier(2, yaw);
		controller.AddModifier(1, pitch);
		// Yaw at intensity 0.5 contributes 45°. The effect in the lower slot, pitch in slot 1, is
		// on the left of the product.
		var stacked = Turn(60f, Vector3.right) * Turn(45f, Vector3.up);
		Close(stacked, controller.CalculateCurrentRotation());
		var roll = Turn(40f, Vector3.forward);
		var absolute = new Fixed(Mode.ABSOLUTE, roll, 0.25f);
		controller.AddModifier(3, absolute);
		// An absolute effect at intensity 0.25 slerps the stacked result a quarter of the way to
		// its own rotation; at 1 it replaces the result.
		Close(Quaternion.Slerp(stacked, roll, 0.25f), controller.CalculateCurrentRotation());
		absolute.intensity = 1f;
		Close(roll, controller.CalculateCurrentRotation());
		// Placed first, the absolute effect is stacked on by the others.
		controller = new RotationEffectsController(false);
		controller.AddModifier(5, pitch);
		controller.AddModifier(0, absolute);
		// The absolute effect in slot 0 now has intensity 1 from the earlier change, and pitch
		// composes on its right.
		Close(roll * Turn(60f, Vector3.right), controller.CalculateCurrentRotation());
	}

	[Fact]
	public void SlerpEffectFromLastTargetOnItsClock()
	{
		// On real time it runs while the game is stopped; on game time it waits.
		SlerpRotationEffect slerp = new SlerpRotationEffect(), gameTime = new SlerpRotationEffect();
		new RotationEffectsController(true).AddModifier(0, slerp);
		Assert.True(slerp.HasEnded());
		// With time scale 0, only a real-time clock advances. The game-time effect stays at
		// identity.
		Time.timeScale = 0;
		Quaternion right = Turn(90f, Vector3.up), up = Turn(-90f, Vector3.right);
		slerp.StartSlerpFromLastTargetTo(right);
		gameTime.StartSlerpFromLastTargetTo(right);
		Engine.Step(0.5f);
		Assert.False(slerp.HasEnded());
		// Half a second in, the turn is at 45°, halfway to the 90° target; the tolerance is
		// loosened to 0.5°.
		Close(Turn(45f, Vector3.up), slerp.GetCurrentRotation(), 0.5f);
		Close(Quaternion.identity, gameTime.GetCurrentRotation());
		Engine.Step(0.6f);
		Assert.True(slerp.HasEnded());
		Close(right, slerp.GetCurrentRotation());
		// The new slerp starts from the last target, so the rotation does not jump.
		slerp.StartSlerpFromLastTargetTo(up);
		Close(right, slerp.GetCurrentRotation());
		Engine.Step(0.25f);
		Close(Quaternion.Slerp(right, up, 0.25f), slerp.GetCurrentRotation(), 0.5f);
	}

	[Fact]
	public void TimeManagerFollowsHighestPriority()
	{
		var manager = new GameObject().AddComponent<TimeManagerBehaviour>();
		var slow = new Info { timeScale = 0.5f, easeInDuration = 1f, holdDuration = 2f, easeOutDuration = 1f };
		var slower = new Info { timeScale = 0.1f, easeInDuration = 0.5f, holdDuration = 1f, easeOutDuration = 0.5f, priority = 1 };
		manager.AddTimeScaleMultiplier(slow);
		Action<float, float> after = (seconds, scale) => { Engine.Step(seconds); Assert.Equal(scale, Time.timeScale, 0.002f); };
		// Ease-in is linear from 1 to 0.5 over 1 s, so at 0.5 s the scale is 0.75.
		after(0.5f, 0.75f);
		after(1f, 0.5f);
		manager.AddTimeScaleMultiplier(slower);
		// Added later, a lower priority does not take over.
		manager.AddTimeScaleMultiplier(new Info { timeScale = 0.9f, easeInDuration = 0.1f, holdDuration = 0.1f, easeOutDuration = 0.1f });
		// The priority-1 multiplier follows its own curve from 1 toward 0.1. A quarter second into
		// its 0.5 s ease-in gives 0.55, and the 0.5 of the other multiplier is not applied on top.
		after(0.25f, 0.55f);
		// Rewound at 0.55 halfway in: the ease-out goes on from there.
		slower.RewindToEaseOut();
		// 0.55 is halfway along the ease-out, 0.1 → 1. Another 0.125 s brings it to three
		// quarters: 0.1 + 0.9·0.75 = 0.775.
		after(0.125f, 0.775f);
		after(0.25f, 0.5f);
		manager.paused = true;
		// The 0.1 s spent paused still counts on the multiplier's clock.
		after(0.1f, 0f);
		manager.paused = false;
		Assert.Equal(0.5f, Time.timeScale, 0.002f);
		// The first multiplier has run 3.725 s: 0.725 into its ease-out, so 0.5 + 0.5·0.725 =
		// 0.8625.
		after(1.5f, 0.8625f);
		after(1f, 1f);
	}

	[Fact]
	public void SpawningReusesPooledInstances()
	{
		var prefab = new GameObject();
		// The prefab is kept inactive, but spawned instances are still returned active.
		prefab.SetActive(false);
		Func<GameObject> spawn = () => UnitySpawningExtensions.Spawn(prefab, Vector3.zero, Quaternion.identity);
		var a = UnitySpawningExtensions.Spawn(prefab, Vector3.one, Turn(30f, Vector3.up));
		Assert.True(a != prefab && a.activeSelf);
		a.Despawn();
		Assert.False(a.activeSelf);
		Assert.Same(a, UnitySpawningExtensions.Spawn(prefab, new Vector3(4f, 5f, 6f), Quaternion.identity));
		Assert.True(a.activeSelf && a.transform.position == new Vector3(4f, 5f, 6f) && a.transform.rotation == Quaternion.identity);

		var b = spawn();
		Assert.NotSame(a, b);
		b.Despawn();
		// Despawning twice pools the instance only once. The first spawn after it returns b, and
		// the next creates c.
		b.Despawn();
		// Pooled once: the second spawn is new.
		Assert.Same(b, spawn());
		var c = spawn();
		Assert.True(c != a && c != b);
		// A destroyed pooled instance is skipped for the next one in the pool.
		b.Despawn();
		c.Despawn();
		Object.Destroy(c);
		// After c is destroyed while pooled, spawns return b and then an instance other than c.
		Assert.Same(b, spawn());
		Assert.True(spawn() != c);

		// Other objects are only deactivated.
		var plain = new GameObject();
		// plain was not spawned from the prefab. Despawn deactivates it, and it never comes back
		// from the prefab's spawns.
		plain.Despawn();
		Assert.True(!plain.activeSelf && spawn() != plain);
	}

	class RecordingState : StateBehaviour
	{
		public static string log;
		public override void StartState() { log += stateName + " start, "; }
		public override void UpdateState() { log += stateName + " update, "; }
		public override void FinishState() { log += stateName + " finish, "; }
	}

	[Fact]
	public void StateMachineProcessesQueueInOrder()
	{
		var canvas = new GameObject();
		// The canvas stays inactive while states are registered. Activating it then starts only
		// the starting state.
		canvas.SetActive(false);
		var machine = canvas.AddComponent<StateMachine>();
		machine.googleAnalitycs = canvas.AddComponent<GoogleAnalyticsV3>();
		foreach (var name in new[] { "A", "B", "C" })
		{
			var state = new GameObject(name).AddComponent<RecordingState>();
			state.transform.SetParent(canvas.transform);
			state.stateName = name;
			machine.states.Add(state);
		}
		machine.startingStateName = "B";
		RecordingState.log = "";
		canvas.SetActive(true);
		Assert.Equal("B start, ", RecordingState.log);
		Assert.True(machine.currentState.stateName == "B" && machine.currentState.active);

		RecordingState.log = "";
		machine.ChangeStateTo("C");
		machine.ChangeStateTo("A", () => machine.ChangeStateTo("C"));
		Engine.Step(0.02f);
		// The whole queue is processed in one step: each change finishes the current state before
		// starting the next. The callback given with A queues C once A has started, and the final
		// state gets one update in the same step.
		Assert.Equal("B finish, C start, C finish, A start, A finish, C start, C update, ", RecordingState.log);
		Assert.True(machine.currentState.stateName == "C" && machine.states[2].active && !machine.states[0].active);

		RecordingState.log = "";
		// An unknown name is dropped with a warning.
		Assert.Contains("State Nowhere isn't defined!", Capture(() => { machine.ChangeStateTo("Nowhere"); Engine.Step(0.02f); }));
		Assert.Equal("C update, ", RecordingState.log);
	}

	[Fact]
	public void HeyzapAdsNeedSessionsAndProbability()
	{
		// The stored configuration gives "pause" probability 1 and a minimum of 2 sessions.
		PlayerPrefs.SetString("model.start.wars", "ad.pause.probability=1\nad.pause.minsessions=2");
		new Host(false);
		Func<string, string> tryAd = id => Capture(() => HeyzapHelper.TryToShowAdOnState(id));
		// Constructing Host counted one session, which is below the minimum, so the first pause
		// attempt shows nothing.
		Assert.Equal(1, PlayerPrefs.GetInt("heyzapSessions"));
		HZInterstitialAd.unit.SetAvailableForTest(true);
		HZVideoAd.unit.SetAvailableForTest(true);
		Assert.DoesNotContain("Heyzap: showing", tryAd("pause"));
		PlayerPrefs.SetInt("heyzapSessions", 2);
		var shown = tryAd("pause");
		Assert.Contains("Heyzap: showing interstitial", shown);
		Assert.DoesNotContain("video", shown);
		// Probability 0, the default, never shows.
		Assert.DoesNotContain("Heyzap: showing", tryAd("game.over"));
		HZInterstitialAd.unit.SetAvailableForTest(false);
		// The interstitial is preferred; video is used only when no interstitial is available, and
		// with neither nothing is shown.
		Assert.Contains("Heyzap: showing video", tryAd("pause"));
		HZVideoAd.unit.SetAvailableForTest(false);
		Assert.DoesNotContain("Heyzap: showing", tryAd("pause"));
	}
}
