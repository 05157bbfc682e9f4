using UnityEngine;

/// <summary>
/// 3DOF controls for the Gear VR remote, which the player may hold in either hand. The camera rig
/// hands over both hand anchors, and the controls follow whichever hand the remote is active in.
/// </summary>
public class GearVRThreeDOFControls : ThreeDOFControls {

  public Transform LeftHandParent;
  public Transform RightHandParent;

  protected override void Update() {
    base.Update();

    OVRInput.Controller activeController = OVRInput.GetActiveController();
    if (activeController == OVRInput.Controller.LTrackedRemote) {
      SetHandParent(LeftHandParent);
    }
    else if (activeController == OVRInput.Controller.RTrackedRemote) {
      SetHandParent(RightHandParent);
    }
  }

  /// <summary>
  /// Moves the controls onto the given hand anchor with no local offset; nothing changes while no
  /// anchor is set or the controls already sit on it.
  /// </summary>
  protected void SetHandParent(Transform handParent) {
    if (handParent == null || transform.parent == handParent) {
      return;
    }

    transform.parent = handParent;
    transform.localPosition = Vector3.zero;
    transform.localRotation = Quaternion.identity;
  }
}
