/*
 * Abstract base for enter animations that slide in from an offset; it holds the offset and draws
 * the start point in the Scene view when the object is selected.
 */
using UnityEngine;

public abstract class MenuAnimateInLocalPosition : MenuAnimateInBase
{
    public Vector3 RelativeStartPosition = new Vector3(0,6.4f, 0);

    protected MenuAnimateInLocalPosition()
    {
    }

    protected virtual void OnDrawGizmosSelected()
    {
        // The gizmo is drawn at world position plus offset, while
        // MenuAnimateInLocalPositionDefaultEase adds the offset to localPosition. The two coincide
        // under a parent with identity rotation and unit scale.
        Vector3 startPosition = transform.position + RelativeStartPosition;

        Gizmos.color = Color.green;
        Gizmos.DrawLine(startPosition, startPosition + Vector3.up);

        Gizmos.color = Color.red;
        Gizmos.DrawLine(startPosition, startPosition + Vector3.right);

        Gizmos.color = Color.blue;
        Gizmos.DrawLine(startPosition, startPosition + Vector3.forward);
    }
}
