/*
 * Draws a line from this object along its forward axis each LateUpdate. It stops at the last
 * intersection passed to OnIntersectionUpdated when that point is closer than maxLaserDistance.
 */
using UnityEngine;

// -------------------------------------------
// A basic laser pointer with pointer-based
// activation. Has customizable color and
// distance properties.
// -------------------------------------------
[RequireComponent(typeof(LineRenderer))]
public class LaserPointer : MonoBehaviour
{
    public Color laserColor = new Color(1f, 1f, 1f, 0.25f);
    [Range(0f, 10f)]
    public float maxLaserDistance = 0.75f;

    private LineRenderer lineRenderer;
    private bool isPointerIntersecting;
    private Vector3 pointerIntersection;

    private void Awake()
    {
        lineRenderer = gameObject.GetComponent<LineRenderer>();
    }

    private void LateUpdate()
    {
        //Reposition line renderer
        lineRenderer.SetPosition(0, transform.position);
            // Example: with maxLaserDistance 0.75, an intersection 0.5 away ends the line there.
            // One 1.2 away is ignored, and the line stops 0.75 along forward.
            Vector3 position = isPointerIntersecting && Vector3.Distance(transform.position, pointerIntersection) < maxLaserDistance ? pointerIntersection : transform.position + transform.forward * maxLaserDistance;
        lineRenderer.SetPosition(1, position);
    }

    public void OnIntersectionUpdated(Vector3 intersection, bool intersecting)
    {
        pointerIntersection = intersection;
        isPointerIntersecting = intersecting;
    }
}
