using UnityEngine;

/// <summary>
/// Base for all camera rigs. Subclasses must supply forward, center transform, camera and overlay.
/// The other members default to no-ops or zero.
/// </summary>
public abstract class AbstractCameraRig : MonoBehaviour {

	protected const float SEATED_OFFSET = 1.265f;

	public abstract Vector3 GetForward();

	/// <summary>
	/// Returns the transform of the rig that should be used for gaze controls parenting.
	/// </summary>
	/// <returns></returns>
	public abstract Transform GetActiveCenterTransform();


	public abstract Camera GetMainCamera();

	public abstract MirroredDisplayOverlay GetMirroredDisplayOverlay();

	public virtual void Initialize() {
	}

	public virtual bool SupportsCameraGlance() {
		return false;
	}

	public virtual void Rotate(float horizontalValue, float verticalValue) {
	}


	public virtual void MoveToHoldableTarget(HoldableTarget rotationVector) {
	}

	public virtual void MoveToDefault() {
	}

	/// <summary>
	/// Gaze controls sit exactly on the active center transform, with zero local offset and
	/// rotation.
	/// </summary>
	public virtual void AddGazeControls(GazeControls gazeControls) {
		gazeControls.gameObject.transform.parent = GetActiveCenterTransform();
		gazeControls.gameObject.transform.localPosition = Vector3.zero;
		gazeControls.gameObject.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// 3DOF controls attach to the rig root, not to the center transform.
	/// </summary>
	public virtual void AddThreeDOFControls(ThreeDOFControls threeDOFControls) {
		threeDOFControls.gameObject.transform.parent = transform;
		threeDOFControls.gameObject.transform.localPosition = Vector3.zero;
		threeDOFControls.gameObject.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// On the menu the rig stays at local origin. Otherwise it is raised by SEATED_OFFSET, 1.265 on
	/// Y. X and Z are always reset to zero.
	/// </summary>
	public virtual void PositionUpdated(bool isMenu) {

		//move the rig up or down depending on if we are on the menu.
		float offset = 0f;
		if (isMenu)
		{
			offset = 0f;
		}
		else {
			offset = SEATED_OFFSET;
		}
		
		transform.localPosition = new Vector3(0f, offset, 0f);
	}

	public virtual Vector3 GetOffset() {
		return Vector3.zero;
	}
	/// <summary>
	/// Reset any state to default
	/// </summary>
	public virtual void Reset()
	{
	}

	/// <summary>
	/// Called at the very end of initialization.
	/// </summary>
	public virtual void LateInitialize(){
	}

}
