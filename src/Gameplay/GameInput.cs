/*
 * Singleton that merges touches and the left mouse button into one tracked pointer. Started is
 * true only in the frame a touch began or the button was pressed. Holding lasts until the tracked
 * pointer ends or ClearCurrentHold runs, and position is the pointer's last known screen position.
 * Update has to run once per frame for these values to be current.
 */
using UnityEngine;

namespace Gameplay
{
	public class GameInput : Singleton<GameInput>
	{
		/// <summary>
		/// -2 means no pointer is tracked and -1 marks the mouse, so neither collides with a
		/// touch's finger id.
		/// </summary>
		private const int UNUSED_FINGER_ID = -2;
		private const int MOUSE_FINGER_ID = -1;
		

		public bool started
		{
			get{ return startedThisFrame; }
		}

        public bool holding
        {
            get { return fingerHold; }
        }

		public Vector2 position
		{
			get{ return lastFingerPosition; }
		}

		private Vector2 lastFingerPosition;

		private int lastFingerId = UNUSED_FINGER_ID;

		private bool startedThisFrame;
        private bool fingerHold;

		public void Update()
		{
			startedThisFrame = false;

			var touches = Input.touches;
			foreach (var touch in touches)
			{
				// A newly begun touch always takes over tracking, even while another finger is
				// still held.
				if(touch.phase == TouchPhase.Began)
				{
					startedThisFrame = true;
                    fingerHold = true;
					lastFingerId = touch.fingerId;
					lastFingerPosition = touch.position;
				}
				else if(touch.fingerId == lastFingerId)
				{
					// Only the tracked finger's end or cancel clears the hold; other fingers
					// ending are ignored.
					if(touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
					{
						ClearCurrentHold();
					}
					else if(touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
					{
						lastFingerPosition = touch.position;
					}
				}
			}

			//Simulate touches from mouse events
			if(Input.GetMouseButtonDown(0))
			{
				// The mouse is checked after touches, so a press in the same frame takes over
				// tracking.
				startedThisFrame = true;
                fingerHold = true;
				lastFingerId = MOUSE_FINGER_ID;
				lastFingerPosition = Input.mousePosition;
			}

			// The position follows the mouse only while the mouse is the tracked pointer.
			if(Input.GetMouseButton(0) && lastFingerId == MOUSE_FINGER_ID)
			{
				lastFingerPosition = Input.mousePosition;
			}

			if(Input.GetMouseButtonUp(0) && lastFingerId == MOUSE_FINGER_ID)
			{
				ClearCurrentHold();
			}
		}

		/// <summary>
		/// Later moves of the dropped pointer are ignored until a new touch begins or the mouse is
		/// pressed again.
		/// </summary>
		public void ClearCurrentHold()
		{
            fingerHold = false;
			this.lastFingerId = UNUSED_FINGER_ID;
		}
	}
}
