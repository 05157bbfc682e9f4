using UnityEngine;

/// <summary>
/// Description of Chair.
/// </summary>
public class Chair : MonoBehaviour
{
	/// <summary>
	/// The transform to follow.
	/// </summary>
	public Transform TransformToFollow;

	/// <summary>
	/// The distance to follow.
	/// </summary>
	public float FollowDistance;

	/// <summary>
	/// The lerp amount.
	/// </summary>
	public float LerpAmount = 0.1f;

	/// <summary>
	/// The slerp amount.
	/// </summary>
	public float SlerpAmount = 0.1f;

	/// <summary>
	/// The minimum angle difference before the chair rotates.
	/// </summary>
	public float MinAngle = 30f;

	/// <summary>
	/// Update() is called once per frame.
	/// </summary>
	public void Update()
	{
		// In motion-control mode the chair stays put.
		if (KTInputManager.Instance.IsMotionControlMode())
		{
			// The chair doesn't follow in motion control mode.
		}
		else
		{
			if (TransformToFollow != null)
			{
				// Lock up and down.
				Quaternion followRotation = Quaternion.LookRotation(TransformToFollow.forward);
				// Zeroing x and z keeps only the yaw part.
				followRotation.x = 0;
				followRotation.z = 0;

				// Check the delta angle. If it's too small, don't bother.
				float deltaAngle = Mathf.Abs(Mathf.DeltaAngle(followRotation.eulerAngles.y, transform.rotation.eulerAngles.y));
				// Turns only past MinAngle, by SlerpAmount per frame, so speed depends on frame
				// rate and the chair settles up to MinAngle off. At 90° and 0.1, one frame turns
				// it 9°.
				if (deltaAngle > MinAngle)
				{
					transform.rotation = Quaternion.Slerp(transform.rotation, followRotation, SlerpAmount);
				}
			}
		}
	}
}
