/*
 * Abstract base for exit animations that slide away by an offset; it holds the offset and draws
 * the end point in the Scene view when the object is selected.
 */
using UnityEngine;

public abstract class MenuAnimateOutLocalPosition : MenuAnimateOutBase
{
    public Vector3 RelativeEndPosition = new Vector3(0,6.4f, 0);

    protected MenuAnimateOutLocalPosition()
    {
    }

    protected virtual void OnDrawGizmosSelected()
    {
        // The gizmo is drawn at world position plus offset, while the subclass adds the offset to
        // localPosition. The two agree under a parent with identity rotation and unit scale.
        Vector3 endPosition = transform.position + RelativeEndPosition;

        Gizmos.color = Color.green;
        Gizmos.DrawLine(endPosition, endPosition + Vector3.up);

        Gizmos.color = Color.red;
        Gizmos.DrawLine(endPosition, endPosition + Vector3.right);

        Gizmos.color = Color.blue;
        Gizmos.DrawLine(endPosition, endPosition + Vector3.forward);
    }
}
