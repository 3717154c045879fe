// Stand-in for the Google Analytics plugin (not available here), written for this project: it keeps the
// hits it is given and prints them when they are dispatched. Nothing is sent anywhere.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	readonly List<string> hits = new List<string>();

	public void StartSession() { hits.Add("session start"); }
	public void LogScreen(string title) { hits.Add("screen: " + title); }
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) { hits.Add("event: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value); }

	public void DispatchHits()
	{
		foreach (var hit in hits) Console.WriteLine("Analytics: " + hit);
		hits.Clear();
	}
}
