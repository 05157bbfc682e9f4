/*
 * Drives one motion-tracked hand: each frame Update picks what the controller points at or can
 * grab, and button handlers turn that into interaction or physical grabbing. Selection goes
 * through SetCurrentSelectable and SetCurrentHoldable, which keep highlights, tip state, body
 * color and haptics in step. Grabbing attaches the held object through a FixedJoint found on it
 * after FloatingHoldable.OnMotionHeld. Releasing destroys that joint and hands over the velocities
 * pushed in by UpdateVelocities. ForceGrab places an object at the tip and can lock it against
 * release, which OnEnable and OnDisable respect. All haptic requests pass through HapticEvent,
 * gated by player settings and by whether an interaction began since the last Update.
 */
using UnityEngine;
using Assets.Scripts.Input;

public class KTTrackedController : MonoBehaviour
{
    public delegate float OnGetAxisHandler(KMHoldable.AxisEnum axis);
    public delegate bool OnGetButtonStateHandler(KMHoldable.ButtonEnum button);
    public delegate void OnDeselectHandler(Selectable newSelectable);
    public delegate void OnHapticEventHandler(AbstractHapticUtil.HapticType type, float intensity);

    public OnGetAxisHandler OnGetAxis;
    public OnGetButtonStateHandler OnGetButtonState;
    public OnHapticEventHandler OnHapticEvent;

    public enum HandEnum { Left, Right };

    public HandEnum Hand;
    public bool UseSingleTriggerForGrabbingAndInteracting;

    public OverlapSphereZone BodyGrabZone;      // used to check if there are any floating holdables close to the body of the controller
    public OverlapSphereZone TipInteractZone;   // used to check for interactives on the tip of the controller
    public OverlapSphereZone TipZone;           // used to check for floating holdabled and interactives on the tip of the controller

    public MotionControls Controls;

    public TrackedControllerTip ControllerTip;

    public Renderer BodyRenderer;
    public Color BodyColorIdle;
    public Color BodyColorHoldable;

    /// <summary>
    /// The joint on the held object, not on this GameObject, so fixedJoint.gameObject is the held
    /// object. Grabbing counts only while its connectedBody is non-null.
    /// </summary>
    protected FixedJoint fixedJoint;

    /// <summary>
    /// The floating holdable currently in reach or held. It is kept apart from currentSelectable,
    /// which drives the tip's highlight state.
    /// </summary>
    protected GameObject currentHoldable;
    protected Selectable currentSelectable;

    /// <summary>
    /// Set by Interact and cleared by InteractEnded or ClearSelection. While it is true,
    /// SetCurrentSelectable ignores changes, so the selection stays pinned for the whole
    /// interaction.
    /// </summary>
    protected bool isCurrentlyInteracting = false;

    /// <summary>
    /// Last tracked velocities, copied into the released object's Rigidbody so that letting go
    /// throws it.
    /// </summary>
    protected Vector3 velocity;
    protected Vector3 angularVelocity;

    // DEBUG
    public TextMesh BreakForceValue;

    /// <summary>
    /// False only after ForceGrab with allowRelease false. ReleaseObject then does nothing until
    /// ForceReleaseObject sets it back.
    /// </summary>
    protected bool isReleaseAllowed = true;

    protected float BreakForce = 3000f;
    protected float BreakTorque = 1250f;

    protected static bool ShowHighlightForHoldables = false;

    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(KTTrackedController));
    
    /// <summary>
    /// Time.time when the menu button went down. Update compares against it while
    /// isHoldingMenuButtonForGrab is true.
    /// </summary>
    protected float buttonOneHeldTimer = 0f;
    protected bool isHoldingMenuButtonForGrab = false;

    /// <summary>
    /// Reset at the start of each Update and set by Interact. HapticEvent drops interact-type
    /// haptics while it is false.
    /// </summary>
    protected bool shouldHandleInteractHaptics = false;

    void Update()
    {        
        // Cleared first, so interact-type haptics only fire between an Interact call and the next
        // Update.
        shouldHandleInteractHaptics = false;

        if (BreakForceValue != null)
        {
            BreakForceValue.text = ControllerTip.DebugMessage;
        }

        // Laser mode applies only to the controller that MotionControls marks as LaserController.
        // The other hand falls through to sphere handling.
        if (ControllerTip.TipMode == TrackedControllerTip.TipModeEnum.Laser && IsLaserController())
        {
            UpdateLaser();
        }
        else
        {
            // While holding, selection updates are skipped so the held object and tip state stay
            // fixed; only stretch haptics run.
            if (IsGrabbingObject())
            {
                ApplyJointStretchingHaptics();
            }
            else if (UseSingleTriggerForGrabbingAndInteracting)
            {
                HandleSingleTriggerUpdate();
            }
            else
            {
                HandleSeparateTriggerUpdate();
            }
        }

        // Example: with a hold time of 1 and the button pressed at Time.time 10, GrabMenu runs on
        // the first Update after time 11. The flag is then reset, so it fires once per press.
        if(isHoldingMenuButtonForGrab && (Time.time - buttonOneHeldTimer) > Assets.Scripts.DemoManager.Instance.Settings.MotionControlMenuButtonHoldTime)
        {
            GrabMenu();
            buttonOneHeldTimer = 0f;
            isHoldingMenuButtonForGrab = false;
        }
    }

    /// <summary>
    /// A grab locked by ForceGrab (isReleaseAllowed false) is kept through the disable; any other
    /// held object is released.
    /// </summary>
    void OnDisable()
    {
        if (IsGrabbingObject() && isReleaseAllowed)
        {
            ReleaseObject(false);
        }
    }
    
    /// <summary>
    /// A locked grab is dropped and grabbed again so its pose is reset at the tip, and allowRelease
    /// false keeps it locked. If this controller is no longer the active one, ForceGrab returns
    /// early and the object stays released.
    /// </summary>
    void OnEnable()
    {
        if (IsGrabbingObject() && !isReleaseAllowed)
        {
            GameObject currentGrabbedObject = fixedJoint.gameObject;

            ForceReleaseObject(false);
            ForceGrab(currentGrabbedObject, false, false);
        }
    }

    public void DisableAllRendering()
    {
        ControllerTip.gameObject.SetActive(false);
        BodyRenderer.enabled = false;
    }
    public void EnableAllRendering()
    {
        ControllerTip.gameObject.SetActive(true);
        BodyRenderer.enabled = true;
    }

    /// <summary>
    /// Separate-trigger mode: the tip zone supplies selectables, but only while interaction is
    /// allowed. The body zone supplies holdables independently, so both can be current at once.
    /// </summary>
    private void HandleSeparateTriggerUpdate()
    {
        if (Controls != null && Controls.IsInteractionAllowed)
        {
            SetCurrentSelectable(TipZone.GetSelectable());
        }

        SetCurrentHoldable(BodyGrabZone.GetFloatingHoldableGO());
    }

    /// <summary>
    /// Single-trigger mode makes the two exclusive. An interaction at the tip wins and clears the
    /// holdable. Otherwise the selection is cleared and a holdable at the tip is preferred over one
    /// near the body.
    /// </summary>
    private void HandleSingleTriggerUpdate()
    {
        if (Controls != null && Controls.IsInteractionAllowed && TipInteractZone.HasInteraction())
        {
            SetCurrentSelectable(TipZone.GetSelectable());
            SetCurrentHoldable(null);
        }
        else
        {
            SetCurrentSelectable(null);
            GameObject holdable = TipZone.GetFloatingHoldableGO();
            if (holdable != null)
            {
                SetCurrentHoldable(holdable);
            }
            else
            {
                SetCurrentHoldable(BodyGrabZone.GetFloatingHoldableGO());
            }
        }
    }

    private void ApplyJointStretchingHaptics()
    {
        if (!fixedJoint.gameObject.activeInHierarchy)
            return;

        // connectedAnchor is in the connected body's local space, so it is turned into world space
        // before measuring against the held object's position.
        Vector3 worldConnectedAnchor = fixedJoint.connectedBody.transform.TransformPoint(fixedJoint.connectedAnchor);
        float distance = (fixedJoint.transform.position - worldConnectedAnchor).magnitude;

        float minDist = 0.025f;
        float maxDist = 0.15f;

        if (distance > minDist)
        {
            // Strength grows linearly with stretch. A distance of 0.0875 gives (0.0875 - 0.025) /
            // 0.125 = 0.5. Mathf.Lerp clamps, so 0.15 or more gives 1, and 0.025 or less sends
            // nothing.
            float amtHaptic = Mathf.Lerp(0f, 1f, (distance - minDist) / (maxDist - minDist));
            HapticEvent(AbstractHapticUtil.HapticType.Breaking, amtHaptic);
        }
    }

    public void UpdateVelocities(Vector3 velocity, Vector3 angularVelocity)
    {
        this.velocity = velocity;
        this.angularVelocity = angularVelocity;
    }

    /// <summary>
    /// Grabs only on the active controller and only when nothing is already held.
    /// </summary>
    public void GrabDown()
    {
        if (KTInputManager.Instance.IsActiveController(Controls) && !IsGrabbingObject())
        {
            GrabObject();
        }
    }

    public void GrabReleased()
    {
        if (currentHoldable != null)
        {
            ReleaseObject(false);
        }
    }

    /// <summary>
    /// A press on an inactive controller doesn't interact; it switches the input manager to motion
    /// controls instead.
    /// </summary>
    public void InteractDown()
    {
        if (KTInputManager.Instance.IsActiveController(Controls))
        {
            Interact();
        }
        else
        {
            KTInputManager.Instance.SetControlType(Assets.Scripts.Input.ControlType.Motion, false);
        }
    }

    public void InteractReleased()
    {
        InteractEnded();
    }

    /// <summary>
    /// In sphere mode, an interaction at the tip beats grabbing. A holdable is grabbed when the tip
    /// interact zone reports no interaction, or when the holdable has no joint or an unconnected
    /// one. A holdable whose joint is already connected is not taken while the tip interact zone is
    /// busy.
    /// </summary>
    public void InteractOrGrabDown()
    {
        if (KTInputManager.Instance.IsActiveController(Controls))
        {
            if(ControllerTip.TipMode == TrackedControllerTip.TipModeEnum.Laser)
            {
                Interact();
            }
            else
            {
                if (IsGrabbingObject())
                    return;

                if (TipZone.HasInteraction())
                {
                    Interact();
                }
                else if (currentHoldable != null)
                {
                    if (!TipInteractZone.HasInteraction() ||
                            currentHoldable.GetComponent<FixedJoint>() == null ||
                            currentHoldable.GetComponent<FixedJoint>().connectedBody == null)
                    {
                        GrabObject();
                    }
                }
            }
        }
        else
        {
            KTInputManager.Instance.SetControlType(Assets.Scripts.Input.ControlType.Motion, false);
        }
    }

    /// <summary>
    /// Release is tried first, then any interaction is ended. Each step does nothing when nothing
    /// is held or interacting.
    /// </summary>
    public void InteractOrGrabReleased()
    {
        if (IsGrabbingObject())
        {
            ReleaseObject(false);
        }

        InteractEnded();
    }

    // returns true if currently attached to an object
    protected bool IsGrabbingObject()
    {
        return fixedJoint != null && fixedJoint.connectedBody != null;
    }

    /// <summary>
    /// Finds the held object through the joint rather than currentHoldable, and returns null when
    /// not grabbing.
    /// </summary>
    public GameObject CurrentlyGrabbedObject()
    {
        if(IsGrabbingObject())
        {
            return fixedJoint.gameObject;
        }

        return null;
    }

    /// <summary>
    /// Holdable highlights are only toggled when the static ShowHighlightForHoldables is set. The
    /// selection haptic fires only for a new holdable that isn't already jointed to a body. The
    /// body shows the holdable color only when the current holdable has no FixedJoint at all; null
    /// or a jointed object gives the idle color.
    /// </summary>
    protected void SetCurrentHoldable(GameObject newHoldable)
    {
        if (currentHoldable != null && newHoldable != currentHoldable)
        {
            if (ShowHighlightForHoldables)
            {
                currentHoldable.GetComponent<Selectable>().RemoveHighlight();
            }
        }

        if (newHoldable != null && newHoldable != currentHoldable)
        {
            if (ShowHighlightForHoldables)
            {
                newHoldable.GetComponent<Selectable>().AddHighlight();
            }

            if (newHoldable.GetComponent<FixedJoint>() == null || newHoldable.GetComponent<FixedJoint>().connectedBody == null)
            {
                HapticEvent(AbstractHapticUtil.HapticType.HoldableSelection, 1);
            }
        }

        currentHoldable = newHoldable;

        if(currentHoldable != null && newHoldable.GetComponent<FixedJoint>() == null)
        {
            BodyRenderer.material.SetColor("_Color", BodyColorHoldable);
        }
        else
        {
            BodyRenderer.material.SetColor("_Color", BodyColorIdle);
        }
    }

    /// <summary>
    /// Does nothing while interacting. Highlight, tip state and the selection haptic change only
    /// when the selectable actually differs, so passing the same one again only reassigns it. Null
    /// always resets the tip to Idle.
    /// </summary>
    protected void SetCurrentSelectable(Selectable selectable)
    {
        if (isCurrentlyInteracting)
        {
            return;
        }

        bool highlightChanged = currentSelectable != selectable;

        if (highlightChanged && currentSelectable != null)
        {
            currentSelectable.RemoveHighlight();
        }

        currentSelectable = selectable;

        if (currentSelectable != null)
        {
            if(highlightChanged)
            {
                currentSelectable.AddHighlight();

                // Highlight types other than Selection and Interaction leave the tip state
                // unchanged.
                switch (currentSelectable.Highlight.GetHighlightType())
                {
                    case Highlightable.HighlightTypeEnum.Selection:
                        ChangeTipState(TrackedControllerTip.TipStateEnum.Selectable);
                        break;
                    case Highlightable.HighlightTypeEnum.Interaction:
                        ChangeTipState(TrackedControllerTip.TipStateEnum.Interactive);
                        break;
                }

                HapticEvent(AbstractHapticUtil.HapticType.InteractiveSelection, 1);
            }
        }
        else
        {
            ChangeTipState(TrackedControllerTip.TipStateEnum.Idle);
        }
    }

    /// <summary>
    /// Any requested tip state becomes Hidden while an object is held.
    /// </summary>
    protected void ChangeTipState(TrackedControllerTip.TipStateEnum tipState)
    {
        if(IsGrabbingObject())
        {
            ControllerTip.ChangeTipState(TrackedControllerTip.TipStateEnum.Hidden);
        }
        else
        {
            ControllerTip.ChangeTipState(tipState);
        }
    }

    /// <summary>
    /// IsGrabbingObject turns true only if the holdable has a FixedJoint with a connected body
    /// after OnMotionHeld runs. The Selectable callbacks run whenever the holdable has a
    /// Selectable, even without a FloatingHoldable.
    /// </summary>
    protected void GrabObject()
    {
        if (currentHoldable != null && !IsGrabbingObject())
        {
            if (currentHoldable.GetComponent<FloatingHoldable>() != null)
            {
                currentHoldable.GetComponent<FloatingHoldable>().OnMotionHeld(GetComponent<Rigidbody>(), BreakForce, BreakTorque);
                fixedJoint = currentHoldable.GetComponent<FixedJoint>();

                BodyRenderer.enabled = false;

                ChangeTipState(TrackedControllerTip.TipStateEnum.Hidden);
                // Because the joint is set by now, the Idle state this call requests is also
                // turned into Hidden by ChangeTipState.
                SetCurrentSelectable(null);

                HapticEvent(AbstractHapticUtil.HapticType.Grab, 1f);
            }

            if (currentHoldable.GetComponent<Selectable>() != null)
            {
                currentHoldable.GetComponent<Selectable>().OnMotionHeld();

                if (currentHoldable.GetComponent<Selectable>().OnInteract != null)
                {
                    currentHoldable.GetComponent<Selectable>().OnInteract();
                }
            }
        }
    }

    /// <summary>
    /// Clears the release lock first, so even a locked ForceGrab can be dropped.
    /// </summary>
    public void ForceReleaseObject(bool jointBroke)
    {
        isReleaseAllowed = true;
        ReleaseObject(jointBroke);
    }

    /// <summary>
    /// Does nothing at all while the release lock is set. The joint is only torn down when it
    /// connects to this controller's Rigidbody; otherwise only the highlight and holdable are
    /// cleared.
    /// </summary>
    public void ReleaseObject(bool jointBroke)
    {
        if (isReleaseAllowed) 
        {
            if (currentHoldable != null)
            {
                Rigidbody rBod = currentHoldable.GetComponent<Rigidbody>();

                if (fixedJoint != null && fixedJoint.connectedBody == GetComponent<Rigidbody>())
                {
                    if (!jointBroke)
                    {
                        // A joint broken by physics is removed by the engine, so it is only
                        // destroyed here for a normal release. DestroyImmediate removes it at once
                        // rather than at the end of the frame.
                        DestroyImmediate(fixedJoint);
                    }

                    fixedJoint = null;

                    if (rBod != null)
                    {
                        // The last tracked velocities let the object fly off as thrown. The raised
                        // maxAngularVelocity keeps fast spins from being clamped by the default
                        // limit.
                        rBod.velocity = velocity;
                        rBod.angularVelocity = angularVelocity;
                        rBod.maxAngularVelocity = 100f;
                    }

                    ChangeTipState(TrackedControllerTip.TipStateEnum.Idle);
                }

                currentHoldable.GetComponent<Selectable>().RemoveHighlight();
                SetCurrentHoldable(null);
            }

            // Haptics Release
            if (jointBroke)
            {
                HapticEvent(AbstractHapticUtil.HapticType.BreakEvent, 1);
            }

            // The body is shown again on every allowed release, even with nothing held.
            BodyRenderer.enabled = true;
        }
    }

    public void HandleAnyButtonPress()
    {
        if (Controls != null)
        {
            Controls.HandleAnyButtonPress(this);
        }
    }

    /// <summary>
    /// Starts one interaction at a time. It won't start one while this controller is interacting or
    /// while the selectable reports it already is. Setting shouldHandleInteractHaptics lets
    /// interact-type haptics through until the next Update.
    /// </summary>
    public void Interact()
    {
        if (currentSelectable != null && !isCurrentlyInteracting && !currentSelectable.IsInteracting())
        {
            currentSelectable.HandleInteract();
            isCurrentlyInteracting = true;
            shouldHandleInteractHaptics = true;
        }
    }

    public void InteractEnded()
    {
        if (currentSelectable != null && isCurrentlyInteracting)
        {
            // Cleared before SetCurrentSelectable(null), which would otherwise return early and
            // leave the highlight and tip state in place.
            isCurrentlyInteracting = false;

            currentSelectable.OnInteractEnded();

            SetCurrentSelectable(null);
        }
        else
        {
            isCurrentlyInteracting = false;
        }
    }

    public void ClearSelection()
    {
        // Drops the interaction flag without calling OnInteractEnded, so the selection can then be
        // cleared.
        isCurrentlyInteracting = false;
        SetCurrentSelectable(null);
    }

    public void SetTipMode(TrackedControllerTip.TipModeEnum mode)
    {
        ControllerTip.SetTipMode(mode);
    }

    /// <summary>
    /// Casts 100 units from the tip along its forward axis, against the layers in layerMask only. A
    /// hit counts only if its collider has a SelectableArea pointing to a Selectable, and a miss
    /// clears any current selection.
    /// </summary>
    protected void UpdateLaser()
    {
        bool laserHit = false;

        Ray mouseRay = new Ray(ControllerTip.transform.position, ControllerTip.transform.forward);
        Debug.DrawRay(mouseRay.origin, mouseRay.direction);

        RaycastHit hit;
        int layerMask = 2048;
        if (Physics.Raycast(mouseRay, out hit, 100, layerMask))
        {
            if (hit.collider.gameObject.GetComponent<SelectableArea>() != null)
            {
                if (hit.collider.gameObject.GetComponent<SelectableArea>().Selectable != null)
                {
                    Selectable selectable = hit.collider.gameObject.GetComponent<SelectableArea>().Selectable;

                    SetCurrentSelectable(selectable);
                    laserHit = true;
                }
            }
        }

        if (!laserHit && currentSelectable != null)
        {
            SetCurrentSelectable(null);
        }
    }

    /// <summary>
    /// Nothing is sent when rumble is disabled or no listener is attached. Interact-type events
    /// also need an Interact call since the last Update.
    /// </summary>
    public void HapticEvent(AbstractHapticUtil.HapticType type, float intensity)
    {
        if(Assets.Scripts.Settings.PlayerSettingsManager.Instance.PlayerSettings.RumbleEnabled)
        {
            bool canHandleEvent = !AbstractHapticUtil.IsInteractType(type) || shouldHandleInteractHaptics;
            if (OnHapticEvent != null && canHandleEvent)
            {
                OnHapticEvent(type, intensity);
            }
        }
    }


    /// <summary>
    /// With a positive hold time, the menu is grabbed only after the button is held that long,
    /// which Update checks. Without settings, with a zero hold time, or while already holding the
    /// menu, GrabMenu runs at once.
    /// </summary>
    public void GrabMenuDown()
    {
        if (Assets.Scripts.DemoManager.Instance != null &&
            Assets.Scripts.DemoManager.Instance.Settings != null &&
            Assets.Scripts.DemoManager.Instance.Settings.MotionControlMenuButtonHoldTime > 0 &&
            !IsHoldingMenu())
        {
            isHoldingMenuButtonForGrab = true;
            buttonOneHeldTimer = Time.time;
        }
        else
        {
            GrabMenu();
        }
    }

    public void GrabMenuReleased()
    {
        isHoldingMenuButtonForGrab = false;
        buttonOneHeldTimer = 0f;
    }

    protected void GrabMenu()
    {
        if (SceneManager.Instance != null && SceneManager.Instance.CurrentRoom != null && SceneManager.Instance.CurrentRoom.MainMenu != null)
        {
            // With dropIfAlreadyHolding true, a press while the menu is held releases it without
            // grabbing it again. A press while holding something else swaps that object for the
            // menu.
            ForceGrab(SceneManager.Instance.CurrentRoom.MainMenu.gameObject, true, true);
        }
    }

    public bool IsHoldingMenu()
    {
        if (SceneManager.Instance != null && SceneManager.Instance.CurrentRoom != null && SceneManager.Instance.CurrentRoom.MainMenu != null)
        {
            return IsGrabbingObject() && currentHoldable == SceneManager.Instance.CurrentRoom.MainMenu.gameObject;
        }
        return false;
    }

    public void ForceGrab(GameObject objectToHold, bool dropIfAlreadyHolding, bool allowRelease)
    {
        if (!KTInputManager.Instance.IsActiveController(Controls))
        {
            return;
        }

        // Holding the same object with dropIfAlreadyHolding false leaves everything as it is.
        bool sameObjectAsCurrentGrabbed = IsGrabbingObject() && currentHoldable == objectToHold;

        if (IsGrabbingObject())
        {
            if (!sameObjectAsCurrentGrabbed || dropIfAlreadyHolding)
            {
                ForceReleaseObject(false);
            }
        }

        if (!sameObjectAsCurrentGrabbed)
        {
            // The object is parented here only to set its pose in controller space, then its old
            // parent is restored. Unity keeps the world pose when reparenting, so the placement
            // survives.
            Transform menuParent = objectToHold.transform.parent;
            objectToHold.transform.parent = this.transform;
            
            Vector3 localOffset = new Vector3(0.125f, 0f, 0.125f);

            if (Hand == HandEnum.Right)
            {
                // Example: the left hand places it at tip + (0.125, 0, 0.125) and the right hand
                // at tip + (-0.125, 0, 0.125), both tilted -35 degrees about local x.
                localOffset.x = -localOffset.x;
            }

            objectToHold.transform.localPosition = ControllerTip.transform.localPosition + localOffset;
            objectToHold.transform.localRotation = Quaternion.Euler(-35f, 0f, 0f);
            objectToHold.transform.parent = menuParent;

            SetCurrentHoldable(objectToHold);
            // Set before GrabObject; with allowRelease false, the object can then only be dropped
            // through ForceReleaseObject.
            isReleaseAllowed = allowRelease;

            GrabObject();
        }
    }

    public bool IsLaserController()
    {
        return Controls.LaserController == this;
    }
}
