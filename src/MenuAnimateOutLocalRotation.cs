/*
 * Abstract base for exit rotations about z; it holds the target angle and draws the resulting up
 * direction in the Scene view when the object is selected.
 */
using log4net;
using UnityEngine;

public abstract class MenuAnimateOutLocalRotation : MenuAnimateOutBase
{
    public float TargetRotationZ;
    public bool Relative = true;

    protected MenuAnimateOutLocalRotation()
    {
    }

    protected virtual void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;

        // Relative adds the target to the current world z angle: at 30 degrees with
        // TargetRotationZ 45, the gizmo points at 75 degrees.
        float target = (Relative ? transform.eulerAngles.z + TargetRotationZ : TargetRotationZ);

        Vector3 rotatedUp = Quaternion.Euler(new Vector3(0, 0, target)) * Vector3.up;

        Gizmos.DrawLine(transform.position, transform.position + rotatedUp);
    }
}
