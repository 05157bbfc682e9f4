/*
 * Turns a KMHoldable proxy into a FloatingHoldable whose input and anchor queries come from the
 * tracked controller holding it. Awake prepares the child ModSelectables and subscribes to the
 * KMHoldable events. Each handler finds the controller through the FixedJoint in GetController and
 * falls back to 0, false or null when nothing holds the object.
 */
using UnityEngine;

public class ModHoldable : FloatingHoldable
{
	protected override void Awake()
	{
		// Child ModSelectables copy their proxy settings before base.Awake runs.
		SetUpSelectables();

		base.Awake();

		KMHoldable kmHoldable = GetComponent<KMHoldable>();
		kmHoldable.OnGetAxisValue += GetAxisValue;
		kmHoldable.OnGetButton += GetButton;
		kmHoldable.OnGetAnchorTransform += GetAnchorTransform;

	}

	protected void Start()
	{
		// Only a holdable with no parent Selectable activates its children's selectable areas.
		if (GetComponent<Selectable>().Parent == null)
			ActivateSelectableAreas();
	}

	protected void SetUpSelectables()
	{
		//Copy modded settings and do stuff with proxy selectables
		ModSelectable[] modSelectables = GetComponentsInChildren<ModSelectable>();

		foreach (ModSelectable modSelectable in modSelectables)
		{
			modSelectable.CopySettingsFromProxy();
		}
	}

	protected void ActivateSelectableAreas()
	{
		ModSelectable[] modSelectables = GetComponentsInChildren<ModSelectable>();

		// recursively activate all the selectable areas
		// so the VR device can interact with them

		foreach (ModSelectable modSelectable in modSelectables)
		{
			if (modSelectable.SelectableArea != null)
				modSelectable.SelectableArea.ActivateSelectableArea();
		}
	}

	// called by KMHoldable
	private float GetAxisValue(KMHoldable.AxisEnum axis)
	{
		KTTrackedController usingController = GetController();
		if(usingController != null && usingController.OnGetAxis != null)
			return usingController.OnGetAxis(axis);
		return 0;
	}

    protected bool GetButton(KMHoldable.ButtonEnum button)
    {
        KTTrackedController usingController = GetController();

        if (usingController != null && usingController.OnGetButtonState != null)
            return usingController.OnGetButtonState(button);
        return false;
    }

	protected Transform GetAnchorTransform()
	{
		KTTrackedController controller = GetController();

		if (controller != null)
			return controller.BodyGrabZone.transform;
		else
			return null;
	}

	/// <summary>
	/// A FixedJoint whose connected body carries a KTTrackedController marks the object as held by
	/// that controller; with no joint, the object counts as not held.
	/// </summary>
	private KTTrackedController GetController()
	{
		FixedJoint joint = GetComponent<FixedJoint>();
		if(joint != null)
		{
			Rigidbody connectedRb = joint.connectedBody;
			if(connectedRb.GetComponent<KTTrackedController>() != null)
			{
				return connectedRb.GetComponent<KTTrackedController>();
			}
		}
		return null;
	}

    public HoldableTarget CreateHoldableTargetWithParent(Transform parent)
    {
        KMHoldable proxyHoldable = GetComponent<KMHoldable>();
        HoldableTarget target = new GameObject("HoldableTarget").AddComponent<HoldableTarget>();
        // The pose is set before parenting, and assigning Transform.parent keeps the world pose,
        // so targetPosition and targetRotation act as world-space values.
        target.transform.position = proxyHoldable.targetPosition;
        target.transform.rotation = Quaternion.Euler(proxyHoldable.targetRotation);
        target.transform.parent = parent;
        target.AnimationIndex = 2;

        return target;
    }
}
