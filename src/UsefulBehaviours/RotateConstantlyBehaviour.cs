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
			// Each real-time tick advances by exactly this step, however long the real gap was. If
			// OnGUI runs less often than every 0.02 s, the rotation runs slower than
			// rotationSpeed.
			const float RT_UPDATE_INTERVAL		= 0.02f;
			
			// OnGUI keeps firing while timeScale is 0, when FixedUpdate stops.
			if( this.realtime && (Time.realtimeSinceStartup > this.lastRTUpdateTime + RT_UPDATE_INTERVAL) ) {
				this.lastRTUpdateTime = Time.realtimeSinceStartup;
				this.ProcessRotate( RT_UPDATE_INTERVAL );
			}
		}
		
		private void ProcessRotate(float timeDelta) {
			transform.Rotate(rotationAxis, rotationSpeed * timeDelta);
		}
		
		public bool realtime = false;
		private float lastRTUpdateTime = 0.0f;
	}
};
