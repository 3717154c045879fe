using UnityEngine;

namespace Common.CameraControl {
	using Common.RotationEffects;
	
	/**
	 * Camera Controller.
	 * 
	 * This controller provides two main features: (1) implicit rotation, and (2) texturing skybox.
	 * 
	 * Rotation works both in relative and absolute mode (check documentation in ../RotationEffects/).
	 * It's more-less up-to-date with the rotation system as they share most of their code.
	 * 
	 * Unlike rotation system, skybox is a part of camera controller mainly because camera is the only component
	 * to have skybox. (Skybox manager is integrate to some degree with rotation effects, so to make skybox work
	 * with rotation you have to make skybox manager use real-time modifier values as you wish.)
	 */
	[RequireComponent(typeof(Camera))]
	[RequireComponent(typeof(Skybox))]
	public class CameraControllerBehaviour : MonoBehaviourSingleton<CameraControllerBehaviour> {
		/// <summary>
		/// Read once by Init to build the rotation controller. It also picks which callback below
		/// applies the rotation.
		/// </summary>
		public bool timeScaleIndependent = false;

/* START: Sub-components */

		public Common.RotationEffects.RotationEffectsController rotationEffects {
			get;
			private set;
		}
		
		public Animator animator {
			get;
			private set;
		}

/* END: Sub-components */

        public override void Init()
        {
            base.Init();
            this.mainCamera = GetComponent<Camera>();
			// Null when the camera has no Animator; nothing in this class uses it.
			this.animator = this.mainCamera.GetComponent<Animator>();
			this.cameraSkybox = this.mainCamera.GetComponent<Skybox>();
			
			// The flag is passed to the controller only here, so later edits to the field switch
			// only the callback that writes the rotation.
			this.rotationEffects = new RotationEffectsController(this.timeScaleIndependent);
        }

		void FixedUpdate () {
			if(!this.timeScaleIndependent) {
				// Overwrites localRotation every physics tick, so any rotation set on this
				// transform elsewhere is replaced.
				transform.localRotation = rotationEffects.CalculateCurrentRotation();
			}
		}

		float lastOnGUIUpdateTime = 0.0f;
		/// <summary>
		/// FixedUpdate stops when Time.timeScale is 0, but OnGUI keeps running. OnGUI can fire
		/// several times per frame, so the timer throttles updates to one per fixedDeltaTime of
		/// real time.
		/// </summary>
		void OnGUI() {
			if( this.timeScaleIndependent ) {
				if (Time.realtimeSinceStartup > lastOnGUIUpdateTime + Time.fixedDeltaTime) {
					transform.localRotation = rotationEffects.CalculateCurrentRotation();
					lastOnGUIUpdateTime = Time.realtimeSinceStartup;
				}
			}
		}

/* START: Skybox management code */

		private UnityEngine.Camera mainCamera;
		private UnityEngine.Skybox cameraSkybox;
		
		/**
		 * Assigns skybox textures for all six sides. Count of arguments might seem to be excessive,
		 * but the reason is code readability.
		 */
		public void SetSkyboxTextures(UnityEngine.Texture skyboxTextureFront,
									  UnityEngine.Texture skyboxTextureBack,
									  UnityEngine.Texture skyboxTextureLeft,
									  UnityEngine.Texture skyboxTextureRight,
									  UnityEngine.Texture skyboxTextureTop,
									  UnityEngine.Texture skyboxTextureBottom) {
			// These property names must match the shader of the skybox material.
			this.cameraSkybox.material.SetTexture("_FrontTex", skyboxTextureFront);
			this.cameraSkybox.material.SetTexture("_BackTex", skyboxTextureBack);
			this.cameraSkybox.material.SetTexture("_LeftTex", skyboxTextureLeft);
			this.cameraSkybox.material.SetTexture("_RightTex", skyboxTextureRight);
			this.cameraSkybox.material.SetTexture("_UpTex", skyboxTextureTop);
			this.cameraSkybox.material.SetTexture("_DownTex", skyboxTextureBottom);
		}
		
		public bool skyboxEnabled {
			get {
				return cameraSkybox.enabled;
			}

			set {
				cameraSkybox.enabled = value;
			}
		}

/* END: Skybox management code */

	}
};
