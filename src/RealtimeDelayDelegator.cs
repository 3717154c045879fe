using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions after a delay in real time, so they run even when the time scale is zero.
/// </summary>
public class RealtimeDelayDelegator : MonoBehaviourSingleton<RealtimeDelayDelegator> {
	private struct PlannedAction {
		public float time;
		public Action action;
	}

	private List<PlannedAction> plannedActions = new List<PlannedAction>();

	public void Plan(float seconds, Action action) {
		plannedActions.Add(new PlannedAction { time = Time.realtimeSinceStartup + seconds, action = action });
	}

	private void Update() {
		// An action is removed before it runs, since it may plan another one.
		for(int i = 0; i < plannedActions.Count;) {
			if(plannedActions[i].time <= Time.realtimeSinceStartup) {
				Action action = plannedActions[i].action;
				plannedActions.RemoveAt(i);
				action();
			} else {
				i++;
			}
		}
	}
}
