/*
 * An interactive knob that points in one of the Direction values by rotating about its local Y
 * axis. While mouse tracking is on, Update casts the cursor onto a plane through three reference
 * points and turns the knob toward the hit. CurrentRotation maps the Y angle to the nearest
 * direction, OnLetGo snaps to it, and Interact steps to the next direction.
 */
using UnityEngine;
using BombGame;
using log4net;

public class PointingKnob : InteractiveObject {

    protected static ILog Logger = LogManager.GetLogger(typeof(PointingKnob));

    public Transform InteractionCenterPoint;
    public Transform Interaction0AnglePoint;
    public Transform InteractionOrthogonalPlanePoint;

    public FourWayDirectionHUD HUD;

    protected bool trackMouse = false;
    protected Vector3 mouseStartPosition;

    protected bool trackAnalog = false;

    public Plane InteractionPlane
    {
        get
        {
            // Unity's Raycast fails when the ray is parallel to this plane or meets it behind the
            // camera; the knob then stays put.
            return new Plane(InteractionCenterPoint.position, InteractionOrthogonalPlanePoint.position, Interaction0AnglePoint.position);
        }
    }

    [ContextMenu("LogCurrentRotation")]
    public void LogCurrentRotation()
    {
        Direction dir = CurrentRotation;
        Logger.Info("Current Rotater y rotation: " + dir);
    }

    public Direction CurrentRotation
    {
        get
        {
            // Unity reports this in 0 to 360, so each direction is also compared at its angle plus
            // 360: for a direction at 0, a reading of 350 is 10 away and beats one at 270. Strict
            // less-than keeps the first direction enumerated on ties.
            float euler_y = transform.localEulerAngles.y;
            Direction closest = Direction.Up;
            float closestDistance = float.MaxValue;

            foreach (Direction d in System.Enum.GetValues(typeof(Direction)))
            {
                float compare_euler_y = Constants.EulerAngleFromRotation(d);

                float dist = Mathf.Abs(euler_y - compare_euler_y);
                if (dist < closestDistance)
                {
                    closestDistance = dist;
                    closest = d;
                }

                dist = Mathf.Abs(euler_y - (compare_euler_y + 360));
                if (dist < closestDistance)
                {
                    closestDistance = dist;
                    closest = d;
                }
            }

            return closest;
        }
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        if (trackMouse)
        {
            Plane interactionPlane = InteractionPlane;

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            float hitDistance;
            if (interactionPlane.Raycast(ray, out hitDistance))
            {
                Vector3 hitPoint = ray.GetPoint(hitDistance);

                Vector3 wanted0Angle = Interaction0AnglePoint.position - InteractionCenterPoint.position;
                Vector3 wantedHitVector = hitPoint - InteractionCenterPoint.position;

                float wantedAngle = Vector3.Angle(wanted0Angle, wantedHitVector);

                Vector3 wantedOrthogonal = InteractionOrthogonalPlanePoint.position - InteractionCenterPoint.position;
                Vector3 negWantedOrthogonal = wantedOrthogonal * -1;


                // Vector3.Angle is unsigned, 0 to 180, so the side is found by whether the hit
                // lies nearer the negated orthogonal point; there the angle mirrors to 360 minus
                // it, e.g. 90 becomes 270.
                if (Mathf.Abs((wantedHitVector - wantedOrthogonal).sqrMagnitude)
                                > Mathf.Abs((wantedHitVector - negWantedOrthogonal).sqrMagnitude)) {
                    wantedAngle = 180 + (180 - wantedAngle);
                }

                Debug.Log("curent dot product: " + Vector3.Dot(wanted0Angle, wantedHitVector));

                // Replaces the whole local rotation, so any X or Z tilt is cleared.
                transform.localRotation = Quaternion.Euler(0, wantedAngle, 0);

                HUD.Direction = CurrentRotation;
            }
        }
    }

    /// <summary>
    /// Snaps only Y to the nearest direction's angle, keeping X and Z.
    /// </summary>
    protected virtual void OnLetGo()
    {
        Vector3 euler = transform.localEulerAngles;
        euler.y = Constants.EulerAngleFromRotation(CurrentRotation);
        transform.localEulerAngles = euler;
    }

    public override void Interact()
    {
        Vector3 euler = transform.localEulerAngles;
        euler.y = Constants.EulerAngleFromRotation(CurrentRotation);

        Direction next;
        // Up goes to Right, Right to Down, Down to Left, and Left or any other value back to Up.
        switch (CurrentRotation) {
            case Direction.Up:
                next = Direction.Right;
                break;
            case Direction.Right:
                next = Direction.Down;
                break;
            case Direction.Down:
                next = Direction.Left;
                break;
            default:
                next = Direction.Up;
                break;
        }

        euler.y = Constants.EulerAngleFromRotation(next);

        transform.localEulerAngles = euler;
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;

        // Draws the triangle of the three reference points in the editor when the knob is
        // selected.
        Gizmos.DrawLine(InteractionCenterPoint.position, Interaction0AnglePoint.position);
        Gizmos.DrawLine(Interaction0AnglePoint.position, InteractionOrthogonalPlanePoint.position);
        Gizmos.DrawLine(InteractionOrthogonalPlanePoint.position, InteractionCenterPoint.position);
    }
}
