/*
 * Lets an object be picked up, turned and put back by driving its rigidbody from a hidden helper
 * transform that LeanTween moves. Hold, Focus and Defocus tween the helper toward a point in front
 * of HoldableTarget, while LetGo tweens it back to the spawn pose and OnLetGoTweenComplete settles
 * it. On each physics step FixedUpdate reads HoldState: Held copies the helper position plus
 * camera pushback and takes its rotation from KTInputManager with any punch added,
 * ReturningToPosition copies the full helper pose, and Idle checks auto reset. In motion-control
 * mode a controller holds the object through a FixedJoint whose break limits start high and drop
 * after 0.3 s.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

public class FloatingHoldable : MonoBehaviour
{
    public static log4net.ILog logger = log4net.LogManager.GetLogger("Input");
    public enum HoldStateEnum
    {
        Held,
        ReturningToPosition,
        Idle
    }

    public HoldableTarget HoldableTarget;
    public Quaternion BaseRotation = Quaternion.identity;
    public float FocusDistance = 0.63f;
    /// <summary>
    /// Closest allowed distance along HoldableTarget's forward before a held object is pushed away
    /// from the camera.
    /// </summary>
    protected float MinimumDistance = 0.4f;
    protected float currentPushbackAmount;
    [Tooltip("Used when focusing and defocusing a module, etc. rather than picking up and putting down an object.")]
    public float FocusTime = 0.2f;
    [Tooltip("Used when picking up an object rather than focusing on a module, etc.")]
    public float PickupTime = 0.3f;
    [Tooltip("Used when putting down an object rather than defocusing on a module, etc.")]
    public float ReturnToPositionTime = 0.3f;
    public bool RestrictRotation = true;

    protected Transform tempTweenTransform;
    /// <summary>
    /// Current punch angle in degrees, written by the punch tween and applied only while Held.
    /// </summary>
    [NonSerialized]
    public float punchAmount;
    protected Vector3 punchAxis;

    public Assets.Scripts.Input.FaceEnum ActiveFace;

    [Tooltip("If only one face is provided it will be ignored. Set this array only if there is more than one face. Only one FaceSelectable should be provided for each face.")]
    public Assets.Scripts.Input.FaceSelectable[] Faces;

    protected Vector3 origPosition;
    protected Quaternion origRotation;
    public Vector3 OrigPosition
    {
        get
        {
            return this.origPosition;
        }

        set
        {
            this.origPosition = value;
        }
    }

    public Quaternion OrigRotation
    {
        get
        {
            return this.origRotation;
        }

        set
        {
            this.origRotation = value;
        }
    }
    /// <summary>
    /// State saved by Pause and restored by Resume.
    /// </summary>
    protected HoldStateEnum pausedHoldState = HoldStateEnum.Idle;
    protected Vector3 targetRestPosition;
    protected Quaternion targetRestRotation;
    /// <summary>
    /// Last pushback applied along HoldableTarget's forward; Focus subtracts it so a new tween
    /// starts from the unpushed position.
    /// </summary>
    protected Vector3 currentPushbackVector;
    protected float currentOffset;
    protected bool isTweening;


    [FormerlySerializedAs("MainCollider")]
    public BoxCollider DistanceCollider;
    /// <summary>
    /// Corners of DistanceCollider in local space, computed on first use and cached, so later size
    /// or scale changes are not picked up.
    /// </summary>
    protected Vector3[] distanceColliderCorners;

    public HoldStateEnum HoldState { get; protected set; }
    protected LTDescr punchTween;
    protected Quaternion tweenStartRotation;
    protected Quaternion tweenEndRotation;

    protected Rigidbody cachedRigidbody;
    public string HoldSound, LetGoSound;

    [Tooltip("Enable automatic reset of object when too far from spawn for too long")]
    public bool AutoReset = true;
    public bool IgnoreMotionControls;
    /// <summary>
    /// Drift from spawn that starts the auto-reset timer: more than 0.5 vertically or more than 2
    /// overall.
    /// </summary>
    protected float autoResetTotalDistance = 2f, autoResetVerticalDistance = .5f;
    protected float autoResetDelay = 5f;
    protected float breakForce;
    protected float breakTorque;
    /// <summary>
    /// While this is above zero, a new joint keeps its high break limits; FixedUpdate counts it
    /// down.
    /// </summary>
    protected float infiniteBreakForceTimeRemaining;
    protected Coroutine autoResetCoroutine;

    public System.Action OnLetGo;
    public System.Action OnLetGoComplete;
    public System.Action OnReset;

    protected virtual void Awake()
    {
        cachedRigidbody = GetComponent<Rigidbody>();
        Initialize();
    }

    void OnDestroy()
    {
        // The helper is HideAndDontSave, so it does not go away with the scene and is destroyed
        // here along with its tweens.
        LeanTween.cancel(tempTweenTransform.gameObject);
        Destroy(tempTweenTransform.gameObject);
    }

    /// <summary>
    /// Records the current pose as the spawn pose used by LetGo, Reset and auto reset.
    /// HoldableTarget falls back to the player's target transform only when unset and a
    /// SceneManager exists. Each call creates a new hidden helper.
    /// </summary>
    public void Initialize()
    {
        HoldState = HoldStateEnum.Idle;
        origPosition = transform.position;
        origRotation = transform.rotation;
        if (HoldableTarget == null && SceneManager.Instance != null)
        {
            HoldableTarget = SceneManager.Instance.PlayerController.FloatingHoldableTargetTransform;
        }

        var _tempTweenObject = new GameObject("tempTweenHolder");
        _tempTweenObject.hideFlags = HideFlags.HideAndDontSave;
        tempTweenTransform = _tempTweenObject.transform;
    }

    protected void FixedUpdate()
    {
        switch (HoldState)
        {
            case HoldStateEnum.Held:
                var inputTargetPosition = tempTweenTransform.position;
                var inputTargetRotation = Quaternion.identity;

                // When the nearest corner is closer than MinimumDistance and the input manager
                // allows it, pushback eases toward the shortfall, otherwise toward zero. With a
                // 0.02 s step t is 0.4, so at distance 0.3 the target 0.1 is approached as 0.04,
                // 0.064 and so on.
                var cameraDistance = GetDistanceFromCamera();
                if (cameraDistance < MinimumDistance && KTInputManager.Instance.ShouldPushFloatingHoldablesBackFromCamera())
                {
                    currentPushbackAmount = Mathf.Lerp(currentPushbackAmount, MinimumDistance - cameraDistance, Time.fixedDeltaTime * 20);
                }
                else
                {
                    currentPushbackAmount = Mathf.Lerp(currentPushbackAmount, 0f, Time.fixedDeltaTime * 20);
                }
                currentPushbackVector = HoldableTarget.transform.forward * currentPushbackAmount;
                inputTargetPosition += currentPushbackVector;

                // The punch turns the object about punchAxis in world space, on top of the input
                // manager's control rotation.
                inputTargetRotation = Quaternion.AngleAxis(punchAmount, punchAxis) * KTInputManager.Instance.GetControlRotation();

                    if (cachedRigidbody.position != inputTargetPosition)
                    {
                        cachedRigidbody.position = inputTargetPosition;
                    }
                    if (cachedRigidbody.rotation != inputTargetRotation)
                    {
                        cachedRigidbody.rotation = inputTargetRotation;
                    }
                break;
            case HoldStateEnum.ReturningToPosition:
                // The helper carries both the position and the slerped rotation of the LetGo
                // tweens.
                cachedRigidbody.position = tempTweenTransform.position;
                cachedRigidbody.rotation = tempTweenTransform.rotation;
                break;
            case HoldStateEnum.Idle:
                HandleAutoReset();
                break;
            default:
                break;
        }

        // Once the grace time runs out, every step writes the break limits passed to OnMotionHeld
        // to any joint present.
        if (infiniteBreakForceTimeRemaining > 0)
        {
            infiniteBreakForceTimeRemaining -= Time.fixedDeltaTime;
        } else
        {
            FixedJoint joint = GetComponent<FixedJoint>();
            if (joint != null)
            {
                joint.breakForce = breakForce;
                joint.breakTorque = breakTorque;
            }
        }
    }

    protected void HandleAutoReset()
    {
        // Runs only with AutoReset on and in motion-control mode. A joint means a controller holds
        // the object, so a pending reset is cancelled. Otherwise one timer starts when the object
        // drifts past the limits, and after 5 s it resets even if it was moved back, unless an
        // Idle step finds a joint first.
        if (AutoReset && KTInputManager.Instance.IsMotionControlMode())
        {
            // If we're being held by a joint, don't do anything and get rid of the coroutine if it exists.
            FixedJoint joint = GetComponent<FixedJoint>();
            if (joint != null)
            {
                if (autoResetCoroutine != null)
                {
                    StopCoroutine(autoResetCoroutine);
                    autoResetCoroutine = null;
                }
            } else
            {
                if (autoResetCoroutine == null)
                {
                    Vector3 diff = transform.position - origPosition;
                    float verticalDiff = Mathf.Abs(diff.y);
                    float totalDiff = diff.magnitude;

                    if (verticalDiff > autoResetVerticalDistance || totalDiff > autoResetTotalDistance)
                    {
                        autoResetCoroutine = StartCoroutine(AutoResetRoutine());
                    }
                }
            }
        }
    }

    protected IEnumerator AutoResetRoutine()
    {
        yield return new WaitForSeconds(autoResetDelay);

        // Reset also clears autoResetCoroutine, so a later drift can start a new timer.
        Reset();
    }

    /// <summary>
    /// Passing the object itself adds no child offset, so its centre returns to FocusDistance in
    /// front of the target.
    /// </summary>
    public void Defocus(bool rotateBaseObject, bool rotateControls)
    {
        Focus(transform, FocusDistance, rotateBaseObject, rotateControls, FocusTime);
    }

    public void Focus(Transform t, float focusDistance, bool rotateControls)
    {
        Focus(t, focusDistance, true, rotateControls, FocusTime);
    }

    /// <summary>
    /// Rotation is handed to KTInputManager, and only the helper's position is tweened here. Front
    /// tilts the control rotation −90° about the target's right axis, Rear also turns it 180° about
    /// the target's forward axis, and BaseRotation is then applied; other faces get BaseRotation
    /// alone.
    /// </summary>
    public void Focus(Transform t, float focusDistance, bool rotateBaseObject, bool rotateControls, float time)
    {
        logger.DebugFormat("Focus on {0}, distance {1}, forceRotation {2}, time {3}", t.name, focusDistance, rotateControls, time);
        var controlRotation = Quaternion.identity;
        switch (ActiveFace)
        {
            case Assets.Scripts.Input.FaceEnum.Front:
                controlRotation = Quaternion.AngleAxis(-90, HoldableTarget.transform.right) * HoldableTarget.transform.rotation;
                break;
            case Assets.Scripts.Input.FaceEnum.Rear:
                controlRotation = Quaternion.AngleAxis(-90, HoldableTarget.transform.right) * Quaternion.AngleAxis(180, HoldableTarget.transform.forward) * HoldableTarget.transform.rotation;
                break;
        }
        controlRotation *= BaseRotation;
        if (rotateBaseObject)
        {
            KTInputManager.Instance.RotateBaseObject(transform.rotation, controlRotation, time);
        }
        if (rotateControls)
        {
            KTInputManager.Instance.RotateControlsToFocus(controlRotation, time);
        }
        Vector3 targetPosition = HoldableTarget.transform.position;
        // Abs keeps the point in front of the target even for a negative focus distance.
        targetPosition += HoldableTarget.transform.forward * Mathf.Abs(focusDistance);
        Vector3 offsetToFaceInRotation = Vector3.zero;
        // When focusing a child, its local offset is rotated into the focus rotation, scaled by
        // its world scale and subtracted, so that child lands on the focus point. For example, a
        // child at local (0, 0.1, 0) with scale 1 and identity rotation puts the centre 0.1 below
        // the point.
        if (t.gameObject != gameObject)
        {
            offsetToFaceInRotation = controlRotation * t.localPosition;
            offsetToFaceInRotation = new Vector3(offsetToFaceInRotation.x * t.lossyScale.x, offsetToFaceInRotation.y * t.lossyScale.y, offsetToFaceInRotation.z * t.lossyScale.z);
        }
        tempTweenTransform.position = transform.position - currentPushbackVector;
        // Cancelling first keeps an earlier focus or return tween from fighting this one.
        LeanTween.cancel(tempTweenTransform.gameObject);
        LeanTween.move(tempTweenTransform.gameObject, targetPosition - offsetToFaceInRotation, time).setEase(LeanTweenType.easeInOutSine);
    }

    /// <summary>
    /// The base object is rotated but the controls are not; from the next physics step FixedUpdate
    /// follows the helper's position and takes rotation from input.
    /// </summary>
    [ContextMenu("Hold")]
    public void Hold()
    {
        logger.DebugFormat("FloatingHoldable Hold: {0}", name);
        Focus(transform, FocusDistance, true, false, PickupTime);
        
        HoldState = HoldStateEnum.Held;
    }

    /// <summary>
    /// Sets the exact rest pose instead of relying on the last FixedUpdate copy, goes Idle,
    /// notifies listeners, and plays the let-go sound only if one is named and the object is
    /// active.
    /// </summary>
    protected void OnLetGoTweenComplete()
    {
        cachedRigidbody.position = targetRestPosition;
        cachedRigidbody.rotation = targetRestRotation;
        HoldState = HoldStateEnum.Idle;
        if (OnLetGoComplete != null)
        {
            OnLetGoComplete.Invoke();
        }
        if (LetGoSound != null && LetGoSound != String.Empty && gameObject.activeInHierarchy)
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform(LetGoSound, transform);
        }
    }

    [ContextMenu("LetGo")]
    public void LetGo()
    {
        logger.DebugFormat("LetGo: {0}", name);
        // The helper starts at the current pose so the return begins without a jump.
        HoldState = HoldStateEnum.ReturningToPosition;
        tempTweenTransform.position = transform.position;
        tempTweenTransform.rotation = transform.rotation;
        LeanTween.cancel(tempTweenTransform.gameObject);
        targetRestPosition = origPosition;

        // Only Front and Rear set a new rest rotation, and Rear flips the spawn rotation 180°
        // about world Z. Any other face keeps the previous value.
        switch (ActiveFace)
        {
            case Assets.Scripts.Input.FaceEnum.Front:
                targetRestRotation = origRotation;
                break;
            case Assets.Scripts.Input.FaceEnum.Rear:
                targetRestRotation = Quaternion.AngleAxis(180, Vector3.forward) * origRotation;
                break;
        }

        // Position and rotation use two tweens of equal length and ease on the helper's object, so
        // one cancel stops both; only the move tween carries the completion callback.
        LeanTween.move(tempTweenTransform.gameObject, targetRestPosition, ReturnToPositionTime).setEase(LeanTweenType.easeInOutSine).setOnComplete(OnLetGoTweenComplete);

        tweenStartRotation = tempTweenTransform.rotation;
        tweenEndRotation = targetRestRotation;

        LeanTween.value(tempTweenTransform.gameObject, UpdateRotationSlerp, 0, 1, ReturnToPositionTime).setEase(LeanTweenType.easeInOutSine);
        if (OnLetGo != null)
        {
            OnLetGo.Invoke();
        }
    }
    protected void UpdateRotationSlerp(float val)
    {
        tempTweenTransform.transform.rotation = Quaternion.Slerp(tweenStartRotation, tweenEndRotation, val);
    }

    /// <summary>
    /// The axis is perpendicular to both the object's up and the direction to the contact point,
    /// and it is flipped for the Front face. A punch-eased tween from 0 to punchAmplitude feeds
    /// punchAmount, and a new punch cancels the running one.
    /// </summary>
    public void AddInteractionPunch(Vector3 pointOfContact, float punchAmplitude, float punchDuration, float punchOscillationPeriod)
    {
        var selectableOrigin = transform.position;
        var punchVector = (pointOfContact - selectableOrigin);
        punchVector.Normalize();
        punchAxis = Vector3.Cross(punchVector, transform.up);
        if (ActiveFace == Assets.Scripts.Input.FaceEnum.Front)
        {
            punchAxis = -punchAxis;
        }

        if (punchTween != null)
        {
            punchTween.cancel();
        }
        punchTween = LeanTween.value(gameObject, OnPunchTweenUpdate, 0, punchAmplitude, punchDuration).setEase(LeanTweenType.punch).setOnComplete(() =>
        {
            punchTween = null;
        });
    }

    protected void OnPunchTweenUpdate(float val)
    {
        punchAmount = val;
    }

    /// <summary>
    /// Returns the first entry for the face, or null if none matches.
    /// </summary>
    public Selectable GetFaceSelectable(Assets.Scripts.Input.FaceEnum face)
    {
        Selectable selectableToReturn = null;
        for (int i = 0; i < Faces.Length; i++)
        {
            if (Faces[i].Face == face)
            {
                selectableToReturn = Faces[i].Selectable;
                break;
            }
        }
        return selectableToReturn;
    }

    /// <summary>
    /// Returns how far the nearest collider corner lies ahead of the player's target along
    /// HoldableTarget's forward. Without a collider it returns float.MaxValue, which never triggers
    /// pushback.
    /// </summary>
    protected float GetDistanceFromCamera()
    {
        float minimumDistance = float.MaxValue;
        if (DistanceCollider != null)
        {
            if (distanceColliderCorners == null)
            {
                var size = new Vector3(DistanceCollider.size.x * DistanceCollider.transform.lossyScale.x, DistanceCollider.size.y * DistanceCollider.transform.lossyScale.y, DistanceCollider.size.z * DistanceCollider.transform.lossyScale.z);
                distanceColliderCorners = new Vector3[8];
                distanceColliderCorners[0] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(size.x / 2, size.y / 2, size.z / 2);
                distanceColliderCorners[1] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(size.x / 2, size.y / 2, -size.z / 2);
                distanceColliderCorners[2] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(size.x / 2, -size.y / 2, size.z / 2);
                distanceColliderCorners[3] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(size.x / 2, -size.y / 2, -size.z / 2);
                distanceColliderCorners[4] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(-size.x / 2, size.y / 2, size.z / 2);
                distanceColliderCorners[5] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(-size.x / 2, size.y / 2, -size.z / 2);
                distanceColliderCorners[6] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(-size.x / 2, -size.y / 2, size.z / 2);
                distanceColliderCorners[7] = DistanceCollider.center + DistanceCollider.transform.localPosition + new Vector3(-size.x / 2, -size.y / 2, -size.z / 2);
            }

            var cameraPosition = SceneManager.Instance.PlayerController.FloatingHoldableTargetTransform.transform.position;

            for (int i = 0; i < distanceColliderCorners.Length; i++)
            {
                // Corners are placed around the helper's position, not the rigidbody's, using the
                // collider's current rotation.
                var pointInWorldSpace = DistanceCollider.transform.rotation * distanceColliderCorners[i] + tempTweenTransform.position;
                var distance = Vector3.Dot(HoldableTarget.transform.forward, pointInWorldSpace - cameraPosition);
                // Truncates to three decimals, so 0.39876 becomes 0.398.
                distance = (int)(distance * 1000) / 1000f;
                if (distance < minimumDistance)
                {
                    minimumDistance = distance;
                }
            }
        }

        return minimumDistance;
    }

    /// <summary>
    /// Idle stops FixedUpdate from driving the rigidbody but lets auto reset run. A second Pause in
    /// a row saves Idle.
    /// </summary>
    public void Pause()
    {
        pausedHoldState = HoldState;
        HoldState = HoldStateEnum.Idle;
    }

    /// <summary>
    /// Restores the saved state and moves the camera back to HoldableTarget.
    /// </summary>
    public void Resume()
    {
        HoldState = pausedHoldState;
        SceneManager.Instance.PlayerController.MoveCameraToHoldableTarget(HoldableTarget);
    }

    /// <summary>
    /// Both methods do nothing when IgnoreMotionControls is set. Enable makes the body dynamic with
    /// gravity, and Disable makes it kinematic without gravity.
    /// </summary>
    public void EnableMotionControls()
    {
        if (!IgnoreMotionControls)
        {
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().useGravity = true;
        }
    }
    public void DisableMotionControls()
    {
        if (!IgnoreMotionControls)
        {
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Rigidbody>().useGravity = false;
        }
    }

    /// <summary>
    /// Unity calls this when the joint breaks, and the connected controller is told to release with
    /// jointBroke true.
    /// </summary>
    void OnJointBreak(float breakForce)
    {
        ReleaseObjectAndDestroyJoint(true);
    }

    /// <summary>
    /// Acts only if a joint exists and its connected body has a KTTrackedController.
    /// </summary>
    private void ReleaseObjectAndDestroyJoint(bool jointBroke)
    {
        FixedJoint fixedJoint = GetComponent<FixedJoint>();
        if (fixedJoint != null)
        {
            Rigidbody controllerBody = fixedJoint.connectedBody;

            // Force the controller to let go.
            if (controllerBody.GetComponent<KTTrackedController>() != null)
            {
                controllerBody.GetComponent<KTTrackedController>().ForceReleaseObject(jointBroke);
            }
        }
    }

    /// <summary>
    /// The controller behind any existing joint is told to release first. The new joint starts with
    /// 12000 force and 10000 torque limits for 0.3 s, after which FixedUpdate applies the
    /// breakForce and breakTorque passed here.
    /// </summary>
    public void OnMotionHeld(Rigidbody body, float breakForce, float breakTorque)
    {
        FixedJoint joint = GetComponent<FixedJoint>();
        if (joint != null)
        {
            ReleaseObjectAndDestroyJoint(false);
        }

        joint = gameObject.AddComponent<FixedJoint>();
        // Remove non-trivial linear/rotational velocity so that the object isn't
        // fighting to keep its inertia.
        cachedRigidbody.velocity = Vector3.zero;
        cachedRigidbody.angularVelocity = Vector3.zero;
        // Caps how fast physics pushes the object out of overlaps at 1 unit per second.
        cachedRigidbody.maxDepenetrationVelocity = 1.0f;
        cachedRigidbody.isKinematic = false;
        this.breakForce = breakForce;
        this.breakTorque = breakTorque;
        infiniteBreakForceTimeRemaining = 0.3f;
        joint.breakForce = 12000;
        joint.breakTorque = 10000;
        joint.connectedBody = body;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Plays the let-go sound only in motion-control mode and only for hits with layer 19.
        // Volume is the log base 5 of impact speed, clamped to 0–1: a speed of 1 or less is
        // silent, about 2.24 gives 0.5, and 5 or more gives full volume.
        if (KTInputManager.Instance.IsMotionControlMode() && LetGoSound != null && LetGoSound != String.Empty && collision.gameObject.layer == 19)
        {
            float volumeMultiplier = collision.relativeVelocity.magnitude;
            volumeMultiplier = Mathf.Clamp(Mathf.Log(volumeMultiplier, 5.0f), 0.0f, 1.0f);
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget(LetGoSound, transform, volumeMultiplier);
        }
    }

    /// <summary>
    /// Tells any connected controller to release, moves the transform back to the spawn pose with
    /// no velocity, cancels helper and punch tweens, goes Idle, and invokes OnReset and then
    /// OnLetGo.
    /// </summary>
    public void Reset()
    {
        ReleaseObjectAndDestroyJoint(true);
        transform.position = origPosition;
        transform.rotation = origRotation;

        if (cachedRigidbody != null) {
            cachedRigidbody.velocity = Vector3.zero;
            cachedRigidbody.angularVelocity = Vector3.zero;
        }

        LeanTween.cancel(tempTweenTransform.gameObject);
        if (punchTween != null)
        {
            punchTween.cancel();
        }
        HoldState = HoldStateEnum.Idle;
        if (OnReset != null)
        {
            OnReset.Invoke();
        }
        if (OnLetGo != null)
        {
            OnLetGo.Invoke();
        }
        autoResetCoroutine = null;
    }
}
