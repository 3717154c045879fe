/*
 * Singleton that owns the screen states and switches between them through a queue. Awake indexes
 * the states by name, deactivates them all, starts analytics and ads, restricts rotation to
 * landscape and enters the starting state immediately. Later ChangeStateTo calls only enqueue a
 * change. Update drains the queue and then ticks the current state. Each switch finishes and hides
 * the old state, shows and starts the new one, runs the optional callback and logs the screen to
 * analytics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Heyzap;

namespace GameUI.States
{
	public class StateMachine : MonoBehaviourSingleton<StateMachine>
	{
		public delegate void OnStateChanged();

		private class StateChangeInfo
		{
			public StateBehaviour nextState;
			public OnStateChanged onNextStateProcessed;
		}

		public GoogleAnalyticsV3 googleAnalitycs;

		public string startingStateName;

		public List<StateBehaviour> states = new List<StateBehaviour>();

		private Dictionary<string, StateBehaviour> stateNamesToStates = new Dictionary<string, StateBehaviour>();
		private Queue<StateChangeInfo> stateChangesInfos = new Queue<StateChangeInfo>();

		public StateBehaviour currentState { get; private set; }

		private void Awake()
		{
			foreach(var state in states)
			{
				// State names must be unique, because a duplicate makes Dictionary.Add throw.
				stateNamesToStates.Add(state.stateName, state);

				state.active = false;
			}

			googleAnalitycs.StartSession();
			
			HeyzapHelper.Initialize();
			
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;
			Screen.orientation = ScreenOrientation.AutoRotation;
			
			ChangeStateTo(startingStateName);
			// The first state is processed here rather than waiting for the first Update.
			ProcessNextState(stateChangesInfos.Dequeue());
		}

		public T GetCurrentStateAs<T>() where T: StateBehaviour
		{
			return currentState as T;
		}

		public bool CurrentStateIs<T>() where T: StateBehaviour
		{
			return currentState is T;
		}

		public void ChangeStateTo(string stateName, OnStateChanged onStateChanged = null)
		{
			StateBehaviour nextState;
			bool elementFound = stateNamesToStates.TryGetValue(stateName, out nextState);

			if(elementFound == false)
			{
				Debug.LogWarning("State " + stateName + " isn't defined!");
				
				return;
			}

			stateChangesInfos.Enqueue(new StateChangeInfo{nextState = nextState, onNextStateProcessed = onStateChanged});
		}

		private void Update()
		{
			// A callback that calls ChangeStateTo adds to the queue during this loop, so that
			// change is also applied in the same frame. For example, the title screen's start
			// callback queues Tutorial right after Gameplay starts.
			while(stateChangesInfos.Count > 0)
			{
				ProcessNextState(stateChangesInfos.Dequeue());
			}

			if(currentState != null)
			{
				currentState.UpdateState();
			}
		
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				HeyzapAds.OnBackPressed();
			}
		}

		private void ProcessNextState(StateChangeInfo info)
		{
			if(currentState != null)
			{
				currentState.FinishState();
				currentState.active = false;
			}
			
			currentState = info.nextState;
			info.nextState = null;

			currentState.active = true;
			currentState.StartState();

			if(info.onNextStateProcessed != null)
			{
				info.onNextStateProcessed();
				info.onNextStateProcessed = null;
			}
			
			googleAnalitycs.LogScreen(currentState.stateName);
			googleAnalitycs.DispatchHits();
		}
	}
}
