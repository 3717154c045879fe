// The host's part of the engine: runs frames at 60 a second and turns the player's commands into input.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Gameplay;
using Gameplay.Animals;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
	/// <summary>
	/// Every step advances exactly this fixed 1/60 second.
	/// </summary>
	public const float FRAME = 1f / 60f;

	public readonly GameScene scene;

	/// <summary>Builds the scene and activates it, as loading it would.</summary>
	public Host(bool developer)
	{
		scene = GameScene.Build(developer);
		scene.root.SetActive(true);
	}

	public void Wait(float seconds)
	{
		// Rounds the time to whole frames, with at least one: 0.5 s runs 30 steps, and 0.001 s
		// still runs 1.
		for (int i = Mathf.Max(1, Mathf.RoundToInt(seconds / FRAME)); i > 0; i--) Engine.Step(FRAME);
	}

	public void Hold(float x, float y, float seconds)
	{
		Input.mousePosition = new Vector3(x, y, 0f);
		Input.mouseHeld = true;
		Wait(seconds);
		// Released before one extra frame so the game sees the release; a Tap is therefore two
		// frames, one held and one released.
		Input.mouseHeld = false;
		Engine.Step(FRAME);
	}

	public void Tap(float x, float y) { Hold(x, y, FRAME); }

	/// <summary>Clicks the active button of that name; false when there is none.</summary>
	public bool Click(string name)
	{
		// Searches only active objects, since GetComponentsInChildren is called without
		// includeInactive. It matches the GameObject name, which ButtonAt also shows as the label,
		// and the first match wins.
		var button = scene.root.transform.GetComponentsInChildren<Button>().FirstOrDefault(b => b.name == name);
		if (button == null) return false;
		button.onClick.Invoke();
		Engine.Step(FRAME);
		return true;
	}

	public void Back()
	{
		Input.ReleaseKey(KeyCode.Escape);
		Engine.Step(FRAME);
	}

	public string Look()
	{
		var text = new StringBuilder();
		var player = scene.player;
		var weapon = player.weaponController.currentWeaponBehaviour;
		text.AppendLine("state: " + scene.stateMachine.currentState.stateName);
		text.AppendLine("texts: " + string.Join(" | ", scene.root.transform.GetComponentsInChildren<Text>().Where(t => t.text != "").Select(t => t.text)));
		text.AppendLine("ammo: " + (weapon == null ? "-" : weapon.currentAmmo.ToString()) + ", ducks: " + SessionInfo.animalsKilled + ", weapon: " + (weapon == null ? "none" : weapon.weaponName));
		text.AppendLine("time scale: " + Time.timeScale.ToString("0.##", CultureInfo.InvariantCulture) + ", player " + (player.isAlive ? "alive" : "dead"));
		foreach (var animal in scene.root.transform.GetComponentsInChildren<AnimalBehaviour>())
		{
			var point = scene.camera.WorldToScreenPoint(animal.transform.position);
			// An animal is listed only when enabled, in front of the camera (z > 0) and inside the
			// screen rectangle; "(Clone)" is cut from its name.
			if (animal.enabled && point.z > 0 && point.x >= 0 && point.x <= Screen.width && point.y >= 0 && point.y <= Screen.height)
				text.AppendLine(animal.name.Replace("(Clone)", "") + " at " + Mathf.RoundToInt(point.x) + " " + Mathf.RoundToInt(point.y));
		}
		return text.ToString().TrimEnd();
	}

	/// <summary>Runs one command line; false when it could not be read.</summary>
	public bool Run(string line)
	{
		var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		// A word that does not parse becomes NaN, which numbersOk then rejects.
		var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : float.NaN).ToArray();
		bool numbersOk = numbers.All(n => !float.IsNaN(n));
		switch (words[0])
		{
			case "wait" when numbers.Length == 1 && numbersOk: Wait(numbers[0]); return true;
			case "tap" when numbers.Length == 2 && numbersOk: Tap(numbers[0], numbers[1]); return true;
			case "hold" when numbers.Length == 3 && numbersOk: Hold(numbers[0], numbers[1], numbers[2]); return true;
			// After Trim the line starts with "click" and a space, so Substring(6) plus Trim keeps
			// the whole rest: "click See Other Games" gives "See Other Games".
			case "click" when words.Length > 1: return Click(line.Trim().Substring(6).Trim());
			case "back" when words.Length == 1: Back(); return true;
			case "look" when words.Length == 1: Console.WriteLine(Look()); return true;
			// A known command with the wrong number of arguments also lands here.
			default: return false;
		}
	}
}
