/*
 * Camera rig for Android headsets. Initialize sets full eye-texture resolution and keeps the
 * screen from sleeping. The assigned camera object supplies both the main camera and the center
 * transform. GetOffset shifts backward only on the Daydream subtype and returns zero otherwise.
 */
using UnityEngine;
using UnityEngine.XR;
using Assets.Scripts.Platform;

public class AndroidVRCameraRig : AbstractCameraRig {

	public GameObject CameraObject;

	public MirroredDisplayOverlay MirroredDisplayOverlay;

	private GazeControls gazeControls;

	public override void Initialize()
	{
		XRSettings.eyeTextureResolutionScale = 1f;
		
		//Turn off sleep mode entirely on this device.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public override Vector3 GetForward()
	{
		return Vector3.forward;
	}
	
	public override Transform GetActiveCenterTransform() {
		return CameraObject.transform;
	}

	public override Camera GetMainCamera() {
		return CameraObject.GetComponent<Camera> ();
	}

	public override MirroredDisplayOverlay GetMirroredDisplayOverlay() {

		return MirroredDisplayOverlay;
	}


	public void ResetOrigin() {
	}

	/// <summary>
	/// Unlike the base class, this parents gaze controls to the rig root rather than to the camera
	/// transform, so they do not inherit the camera's own local pose.
	/// </summary>
	public override void AddGazeControls(GazeControls gazeControls) {
		this.gazeControls = gazeControls;

		gazeControls.gameObject.transform.parent = transform;
		gazeControls.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		gazeControls.gameObject.transform.localRotation = Quaternion.identity;
	} 

	public override Vector3 GetOffset() {
		if (AbstractPlatformUtil.Instance.PlatformSubtype == AbstractPlatformUtil.PlatformSubtypeEnum.Daydream) {
			return new Vector3(0.0f, 0.0f, -0.088f);
		}
		return Vector3.zero;

	}
}
