using UnityEngine;

/**
 * Simple component that rotates game object around arbitrary axis with specified velocity.
 * 
 * This is generic component intended for any uses, including prefab debug in editor.
 */
namespace UsefulBehaviours {
	public class RotateConstantlyBehaviour : MonoBehaviour {
		/// <summary>
		/// Degrees per second, around rotationAxis in local space.
		/// </summary>
		public float rotationSpeed = 1.0f;
		
		public Vector3 rotationAxis = Vector3.forward;
		
		/**
		 * Rotate updates in FixedUpdate method to avoid framerate-dependent rotation speed.
		 */
		void FixedUpdate () {
			if( !this.realtime ) {
				this.ProcessRotate( Time.fixedDeltaTime );
			}
		}
		
		/**
		 * It so happens that OnGUI is in action sometimes when the game is paused, so we'll have
		 * the callback.
		 */
		void OnGUI() {
			// Real-time ticks are at least this far apart; each turns by the real time since the
			// last one.
			const float RT_UPDATE_INTERVAL		= 0.02f;
			
			// OnGUI keeps firing while timeScale is 0, when FixedUpdate stops.
			if( this.realtime && (Time.realtimeSinceStartup > this.lastRTUpdateTime + RT_UPDATE_INTERVAL) ) {
				this.ProcessRotate( Time.realtimeSinceStartup - this.lastRTUpdateTime );
				this.lastRTUpdateTime = Time.realtimeSinceStartup;
			}
		}
		
		private void ProcessRotate(float timeDelta) {
			transform.Rotate(rotationAxis, rotationSpeed * timeDelta);
		}
		
		public bool realtime = false;
		private float lastRTUpdateTime = 0.0f;
	}
};
