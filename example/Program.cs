// The start: loads the scene and plays it, reading the player's commands from standard input until its end.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		PlayerPrefs.KeepIn(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StartWars", "PlayerPrefs.json"));
		var host = new Host(args.Contains("--developer"));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!host.Run(line)) Console.WriteLine("Can't read \"" + line.Trim() + "\": use wait S, tap X Y, hold X Y S, click NAME, back or look.");
		}
	}
}
