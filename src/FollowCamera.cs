using Assets.Scripts.Platform;
using UnityEngine;

/// <summary>
/// Orbits FollowDistance from the target on the ground plane, easing position and rotation toward
/// the spot in front of it.
/// </summary>
public class FollowCamera : MonoBehaviour
{
  public Transform TransformToFollow;
  public float FollowDistance;
  public float PositionSlerpAmount = 0.03f;
  public float RotationSlerpAmount = 0.1f;

  protected Vector3 orbitOrigin;

  public void SetTransformToFollow(Transform t)
  {
    TransformToFollow = t;

    if (TransformToFollow != null)
    {
      orbitOrigin = new Vector3(TransformToFollow.position.x, 0.0f, TransformToFollow.position.z);
      ResetOrbit();
    }
  }

  public void ResetOrbit()
  {
    transform.position = orbitOrigin + new Vector3(0.0f, 0.0f, FollowDistance);
    transform.rotation = Quaternion.identity;
  }

  public void LateUpdate()
  {
    if (TransformToFollow != null && AbstractPlatformUtil.Instance.AllowTitleScreenFollow())
    {
      // Find the direction the transform is pointing to at its y = 0 XZ-plane
      Quaternion followBaseRotation = Quaternion.LookRotation(TransformToFollow.forward);
      // Zeroing x and z leaves a non-unit quaternion, so it is renormalised to a pure yaw rotation.
      followBaseRotation.x = 0.0f;
      followBaseRotation.z = 0.0f;
      followBaseRotation = Quaternion.Normalize(followBaseRotation);

      // Compute the following orbit's origin as being at the same height as the follow transform, but constricted to the y = 0 XZ-plane
      Vector3 followOrbitOrigin = new Vector3(TransformToFollow.position.x, 0.0f, TransformToFollow.position.z);

      // Smoothly translate the orbit origin to this new location to account for the followed transform moving
      orbitOrigin = Vector3.Lerp(orbitOrigin, followOrbitOrigin, PositionSlerpAmount * Time.deltaTime * 60.0f);
      orbitOrigin.y = 0.0f;

      // Compute the transform's position on the orbit as a vector following the transform's base rotation, which is the transform's forward
      // direction constrained to the y = 0 XZ-plane, and multiplied by the orbit's distance
      Vector3 positionOnOrbit = orbitOrigin + (followBaseRotation * new Vector3(0.0f, 0.0f, 1.0f)).normalized * FollowDistance;

      // Smoothly translate the transform to the orbit position
      transform.position = Vector3.Slerp(transform.position, positionOnOrbit, PositionSlerpAmount * Time.deltaTime * 60.0f);

      // Smoothly rotate the transform to look at the follow transform; to do this we use the XZ-position of the transform and the XZ-position of the follow transform
      // to compute the rotation from origin pointing to transform position
      Vector3 positionForRotation = new Vector3(transform.position.x, 0.0f, transform.position.z);
      Vector3 followPositionForRotation = new Vector3(TransformToFollow.position.x, 0.0f, TransformToFollow.position.z);
      // Points from the target toward the camera on the ground plane; if both share an XZ position
      // the direction is zero.
      transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation((positionForRotation - followPositionForRotation).normalized), RotationSlerpAmount * Time.deltaTime * 60.0f);

      // Restrict the transform's rotation so that it is a rotation only in the Y-axis
      transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, 0.0f);
    }
  }
}
