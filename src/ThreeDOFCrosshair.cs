/*
 * After the base crosshair updates each frame, passes its position and hit state to the laser
 * pointer.
 */
using UnityEngine.XR;
using UnityEngine;

public class ThreeDOFCrosshair : Crosshair {

  public LaserPointer LaserPointer;

  protected override void LateUpdate() {
    base.LateUpdate();
    LaserPointer.OnIntersectionUpdated(transform.position, currentRenderMode == CrosshairModeEnum.Hit);
  }
}
