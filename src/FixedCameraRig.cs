/*
 * Camera rig for play without a headset. Initialize enables the center camera and spawns a
 * persistent extra camera from NonVROrthoCameraPrefab; that camera follows this rig's enable and
 * disable state and is destroyed along with the rig. Each frame, Update copies position and local
 * rotation from the current room's camera animator, and holdable moves drive that Animator. Glance
 * input rotates separate yaw and pitch transforms.
 */
using UnityEngine;
using UnityEngine.XR;


public class FixedCameraRig : AbstractCameraRig {
    public Camera NonVROrthoCameraPrefab;
	public Camera CenterCamera;

	public float MaxRotationDegrees = 45f;

	public Transform YawControl;
	public Transform PitchControl;

	public bool AllowGlance = true;

	public Transform AnimationRotationControl;

	private Animator CameraAnimator;
	
    private Camera nonVROrthoCamera;

	public override void Initialize()
	{
		base.Initialize();

		CenterCamera.GetComponent<Camera>().enabled = true;
        nonVROrthoCamera = Object.Instantiate<Camera>(NonVROrthoCameraPrefab, Vector3.zero, Quaternion.identity);
	    nonVROrthoCamera.transform.localScale = Vector3.one;
	    // Places it 0.1 behind its own near clip plane, so a nearClipPlane of 0.3 gives z = -0.4.
	    // The camera was instantiated without a parent, so this local position is also its world
	    // position.
	    nonVROrthoCamera.transform.localPosition = new Vector3(0f, 0f, (-1.0f * nonVROrthoCamera.nearClipPlane) - 0.1f);
	    // Because it survives scene loads, OnDestroy has to remove it explicitly.
	    Object.DontDestroyOnLoad(nonVROrthoCamera.gameObject);
	    // Matches the rig's current active state, because OnEnable may have run while the camera
	    // did not yet exist.
	    nonVROrthoCamera.gameObject.SetActive(gameObject.activeInHierarchy);
	}

	public override Vector3 GetForward()
	{
		return CenterCamera.transform.forward;
	}


	public override Transform GetActiveCenterTransform() {
		return CenterCamera.transform;
	}

	public override Camera GetMainCamera() {
		return CenterCamera;
	}
	
	private void OnEnable()
	{
		if (nonVROrthoCamera != null)
		{
			nonVROrthoCamera.gameObject.SetActive(true);
		}
	}

	private void OnDisable()
	{
		if (nonVROrthoCamera != null)
		{
			nonVROrthoCamera.gameObject.SetActive(false);
		}
	}

	void Update() {
		Debug.DrawRay(this.transform.position, this.transform.forward);

		//We have to do this translation here because it might talk to the loaded scene to get it.  This is really not efficient.
		if (SceneManager.Instance != null && SceneManager.Instance.CurrentRoom != null && SceneManager.Instance.CurrentRoom.CameraAnimator != null) {
			// The cached Animator is what MoveToHoldableTarget and MoveToDefault drive, and Reset
			// clears it.
			CameraAnimator = SceneManager.Instance.CurrentRoom.CameraAnimator.GetComponent<Animator>();
			this.transform.position = SceneManager.Instance.CurrentRoom.CameraAnimator.transform.position;
			AnimationRotationControl.localRotation = SceneManager.Instance.CurrentRoom.CameraAnimator.transform.localRotation;	
		}
	}
	
	public override void Reset(){
		CameraAnimator = null;
		this.transform.position = Vector3.zero;
		AnimationRotationControl.localRotation = Quaternion.identity;
	}

	public override bool SupportsCameraGlance() {
		return AllowGlance;
	}

	public override void Rotate(float horizontalValue, float verticalValue) {

		base.Rotate(horizontalValue, verticalValue);

		if (AllowGlance) {
			// Input scales linearly: with the default 45 degrees, a horizontalValue of 0.5 yields
			// a 22.5-degree yaw. Inputs are used as given, so values beyond ±1 turn past
			// MaxRotationDegrees.
			YawControl.localRotation = Quaternion.Euler(0f, MaxRotationDegrees * horizontalValue, 0f);
			PitchControl.localRotation = Quaternion.Euler(MaxRotationDegrees * verticalValue, 0f, 0f);

		}
	}


	public override void MoveToHoldableTarget(HoldableTarget hTarget) {

		if (CameraAnimator != null && CameraAnimator.gameObject.activeInHierarchy) {
			// The Holdable integer parameter selects the pose, and MoveToDefault writes 0 to the
			// same parameter.
			CameraAnimator.SetInteger("Holdable", hTarget.AnimationIndex);
		}
	}
	public override void MoveToDefault() {

		if (CameraAnimator != null && CameraAnimator.gameObject.activeInHierarchy) {
			CameraAnimator.SetInteger("Holdable", 0);
		}
	}

	protected void OnDestroy()
	{
        if(nonVROrthoCamera != null)
        {
            Object.Destroy(nonVROrthoCamera.gameObject);
        }
	}

	public override MirroredDisplayOverlay GetMirroredDisplayOverlay() {

		return null;
	}

}
