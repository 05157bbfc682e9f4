/*
 * Keeps a holdable target posed for the current control type. Start records the authored world
 * rotation and local position, then Initialize subscribes to the input manager's control-type
 * event and applies the pose at once. Under ThreeDOF the target gets a fixed X angle of -1.5 and
 * is lowered by 0.12 local units. Any other type restores the recorded pose. Initialize is public
 * and guarded by a flag, so a later call made once the input manager exists subscribes exactly
 * once.
 */
using UnityEngine;
using Assets.Scripts.Input;

public class HoldableTarget : MonoBehaviour
{
    public int AnimationIndex;
    protected static float ThreeDOFEulerX = -1.5f;
    protected static float ThreeDOFPositionYOffset = -0.12f;

    protected Vector3 originalEulerAngles;
    protected Vector3 originalPosition;
    protected bool isInitialized = false;

    private void Start()
    {
        //Restore perfect orientation at runtype so it doesn't break if the numbers change during saves.
        originalEulerAngles = this.transform.eulerAngles;
        // Both values must be captured before Initialize, because OnControlTypeChanged immediately
        // overwrites the transform.
        originalPosition = this.transform.localPosition;
        Initialize();
    }

    public void Initialize()
    {
        // If the input manager does not exist yet, the flag stays false so a later call can still
        // subscribe.
        if (!isInitialized && KTInputManager.Instance != null)
        {
            KTInputManager.Instance.OnControlTypeChanged += OnControlTypeChanged;
            OnControlTypeChanged();
            isInitialized = true;
        }
    }

    private void OnDestroy()
    {
        if (KTInputManager.Instance != null)
        {
            // Unsubscribing stops the event from calling into this destroyed object.
            KTInputManager.Instance.OnControlTypeChanged -= OnControlTypeChanged;
        }
    }

    // Since we use rigidbodies, we'll use the third person position and rotation, since that still allows collisions to function correctly.
    public void OnControlTypeChanged()
    {
        ControlType currentControlType = KTInputManager.Instance.CurrentControlType;
        switch (currentControlType)
        {
            case ControlType.ThreeDOF:
                // Recorded angles of 10, 90, 0 become -1.5, 90, 0; only X is replaced. Rotation is
                // set in world space while position is local.
                transform.eulerAngles = new Vector3(ThreeDOFEulerX, originalEulerAngles.y, originalEulerAngles.z);
                // A recorded local Y of 1.0 becomes 0.88 in ThreeDOF.
                transform.localPosition = new Vector3(originalPosition.x, 
                    originalPosition.y + ThreeDOFPositionYOffset, 
                    originalPosition.z);
                break;
            default:
                transform.eulerAngles = originalEulerAngles;
                transform.localPosition = originalPosition;
                break;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Color oldColor = Gizmos.color;
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * 100);
        Gizmos.color = oldColor;
    }
}
