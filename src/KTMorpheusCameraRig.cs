using UnityEngine;

public class KTMorpheusCameraRig : AbstractCameraRig {

	protected Camera vrCamera;
	public MirroredDisplayOverlay MirroredDisplayOverlay;

	public override void Initialize()
	{
		base.Initialize();
		// The camera is found in children during Initialize. GetActiveCenterTransform and
		// GetMainCamera need Initialize to have run.
		vrCamera = GetComponentInChildren<Camera>();
	}

	public override Vector3 GetForward()
	{
		// Constant world forward, not the camera's facing.
		return Vector3.forward;
	}
	
	/// <summary>
	/// Returns the transform of the rig that should be used for gaze controls parenting.
	/// </summary>
	/// <returns></returns>
	public override Transform GetActiveCenterTransform() {
		return vrCamera.transform;
	}

	public override Camera GetMainCamera() {
		return vrCamera;
	}

	public override MirroredDisplayOverlay GetMirroredDisplayOverlay() {
		return this.MirroredDisplayOverlay;
	}
}
