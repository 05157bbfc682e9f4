/*
 * Holds the pieces of the rhythm module and swaps which one is shown and selectable. Awake maps
 * each SubComponentType to its RhythmSubComponent, hides them all and shows None.
 * SwitchToComponent either swaps at once or slides MovementParent out, swaps the piece at the
 * midpoint, slides it back in and only then updates selection, with animatingCount blocking
 * presses meanwhile. Interact marks the current piece interacted, launches Removable pieces on one
 * shared rigidbody, and raises OnInteract with the current type for the owning component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SubComponentMachine : MonoBehaviour
{
	public Rigidbody RemovableRigidbodyPrefab;
	/// <summary>
	/// One rigidbody, instantiated in Awake and reused: removed pieces are parented to it and it is
	/// reset at each swap.
	/// </summary>
	protected Rigidbody RemovableRigidbody;

	public Transform StartPosition;
	public Transform RestPosition;
	public Transform OutPosition;

	public Transform MovementParent;

	public Selectable SelectableParent;

	public RhythmSubComponent NoSubComponent;
	public RhythmSubComponent StartButton;
	public RhythmSubComponent WarmUpButton1;
	public RhythmSubComponent WarmUpButton2;
	public RhythmSubComponent Wire;
	public RhythmSubComponent Fuse;
	public RhythmSubComponent Switch;
	public RhythmSubComponent Knob;

	public Transform RemoveDirection;
	public Vector3 RemoveVariance;
	public float RemoveForce;
	public Vector3 RemoveTorqueVariance;

	public RhythmSubComponent CurrentSubComponent{
		get { return subComponents[currentComp]; }
	}

	protected Dictionary<RhythmSubComponent.SubComponentType, RhythmSubComponent> subComponents;

	/// <summary>
	/// Type of the piece on show; CurrentSubComponent and every swap look it up in subComponents.
	/// </summary>
	protected RhythmSubComponent.SubComponentType currentComp;

	/// <summary>
	/// Number of animated swaps still running; Interact ignores input while it is above zero.
	/// </summary>
	protected int animatingCount;

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SubComponentMachine));

	public delegate void SubComponentInteractEvent (RhythmSubComponent.SubComponentType subComponent);
	/// <summary>
	/// Raised once per fresh interaction, with the type current at that moment.
	/// </summary>
	public SubComponentInteractEvent OnInteract;

	protected virtual void Awake ()
	{
		this.RemovableRigidbody = GameObject.Instantiate(RemovableRigidbodyPrefab);
		this.RemovableRigidbody.gameObject.name = "RhythmHeavenRemovableRigidbody";
		
		subComponents = new Dictionary<RhythmSubComponent.SubComponentType, RhythmSubComponent>();
		subComponents[RhythmSubComponent.SubComponentType.None] = NoSubComponent;
		subComponents[RhythmSubComponent.SubComponentType.StartButton] = StartButton;
		subComponents[RhythmSubComponent.SubComponentType.WarmUpButton1] = WarmUpButton1;
		subComponents[RhythmSubComponent.SubComponentType.WarmUpButton2] = WarmUpButton2;
		subComponents[RhythmSubComponent.SubComponentType.Wire] = Wire;
		subComponents[RhythmSubComponent.SubComponentType.Fuse] = Fuse;
		subComponents[RhythmSubComponent.SubComponentType.Switch] = Switch;
		subComponents[RhythmSubComponent.SubComponentType.Knob] = Knob;

		foreach (var component in subComponents.Values)
		{
			component.gameObject.SetActive(false);
		}

		// Set before the call so SwitchToComponent finds a last component to hide.
		currentComp = RhythmSubComponent.SubComponentType.None;
		SwitchToComponent(RhythmSubComponent.SubComponentType.None, false, 0, 0);
	}

	protected virtual void OnEnable ()
	{
		// NoSubComponent is not subscribed, so only the playable pieces and buttons reach
		// Interact.
		StartButton.GetComponent<InteractiveObject>().OnInteract += Interact;
		WarmUpButton1.GetComponent<InteractiveObject>().OnInteract += Interact;
		WarmUpButton2.GetComponent<InteractiveObject>().OnInteract += Interact;
		Wire.GetComponent<InteractiveObject>().OnInteract += Interact;
		Fuse.GetComponent<InteractiveObject>().OnInteract += Interact;
		Switch.GetComponent<InteractiveObject>().OnInteract += Interact;
		Knob.GetComponent<InteractiveObject>().OnInteract += Interact;
	}

	protected virtual void OnDisable ()
	{
		StartButton.GetComponent<InteractiveObject>().OnInteract -= Interact;
		WarmUpButton1.GetComponent<InteractiveObject>().OnInteract -= Interact;
		WarmUpButton2.GetComponent<InteractiveObject>().OnInteract -= Interact;
		Wire.GetComponent<InteractiveObject>().OnInteract -= Interact;
		Fuse.GetComponent<InteractiveObject>().OnInteract -= Interact;
		Switch.GetComponent<InteractiveObject>().OnInteract -= Interact;
		Knob.GetComponent<InteractiveObject>().OnInteract -= Interact;
	}

	protected delegate void NewSelectionDel (RhythmSubComponent newComp);
	protected delegate RhythmSubComponent NewSubComponentDel ();

	public virtual void SwitchToComponent (RhythmSubComponent.SubComponentType subComp, bool animated, float duration, float delay = 0)
	{
		var controls = KTInputManager.Instance;

		var lastComp = subComponents[currentComp];
		var lastSelectable = lastComp.GetComponent<Selectable>();

		// Selection follows the swap only if the outgoing piece held controller focus.
		var selectNewComp = lastSelectable == controls.GetCurrentSelectable();
		if (selectNewComp && lastSelectable != null)
		{
			lastSelectable.HandleDeselect(null);
		}

		// Start with no selectable children
		SelectableParent.Children = new Selectable[0];
		// Clearing the children first keeps focus off the outgoing piece while it moves.
		SelectableParent.Init();

		// We shouldn't setup the new selection until the current component has moved out
		var setupNewSelection = new NewSelectionDel((RhythmSubComponent newComp) =>
		{
			// Rechecked after the move, since focus may have changed while animating.
			selectNewComp = lastSelectable == controls.GetCurrentSelectable();

			if (currentComp != RhythmSubComponent.SubComponentType.None)
			{
				var newSelectable = newComp.GetComponent<Selectable>();
				SelectableParent.Children = new Selectable[1];
				SelectableParent.Children[0] = newSelectable;
				SelectableParent.Init();

				if (selectNewComp)
				{
					controls.Select(newSelectable);
				}
			}
			else
			{
				// With None showing, the parent has no children and takes focus itself.
				SelectableParent.Children = new Selectable[0];
				SelectableParent.Init();

				if (selectNewComp)
				{
					controls.Select(SelectableParent);
				}
			}
		});

		var setupNewComp = new NewSubComponentDel(() =>
		{
			// The outgoing piece is taken back from the rigidbody, if it was launched, before
			// being hidden.
			lastComp.transform.parent = MovementParent;
			lastComp.gameObject.SetActive(false);

			// The rigidbody is stopped and returned to the origin, ready for the next removal.
			RemovableRigidbody.Sleep();
			RemovableRigidbody.transform.position = Vector3.zero;
			RemovableRigidbody.transform.rotation = Quaternion.identity;

			currentComp = subComp;
			var newComp = subComponents[currentComp];

			// Resetting Interacted calls HandleReset on a piece used before, for example restoring
			// a snipped wire.
			newComp.Interacted = false;
			newComp.transform.parent = MovementParent;
			newComp.transform.localPosition = Vector3.zero;
			newComp.transform.localRotation = Quaternion.identity;
			newComp.transform.localScale = Vector3.one;

			newComp.gameObject.SetActive(true);

			return newComp;
		});

		if (animated)
		{
			animatingCount++;

			// Each half takes duration / 2; duration 0.5 with delay 0.75 moves out from 0.75 s to
			// 1.0 s and back in by 1.25 s.
			LeanTween.moveLocal(MovementParent.gameObject, OutPosition.localPosition, duration / 2f)
				.setDelay(delay)
				.setOnComplete(() =>
				{
					var newComp = setupNewComp();

					// The new piece enters from StartPosition, not from where the old one left.
					MovementParent.localPosition = StartPosition.localPosition;
					LeanTween.moveLocal(MovementParent.gameObject, RestPosition.localPosition, duration / 2f)
						.setOnComplete(() =>
						{
							setupNewSelection(newComp);
							animatingCount--;
						});
				});
		}
		else
		{
			var newComp = setupNewComp();

			setupNewSelection(newComp);
			MovementParent.localPosition = RestPosition.localPosition;
		}
	}

	public virtual void Interact (InteractiveObject obj)
	{
		// Presses during a swap are dropped.
		if (animatingCount > 0) { return; }

		var currentComponent = subComponents[currentComp];

		// Make sure we're actually interacting with right thing
		if (obj.GetComponent<RhythmSubComponent>() != currentComponent)
		{
			// A mismatch is only logged; the press is still applied to the current piece.
			logger.ErrorFormat("Received interaction from {0} when the current component is {1} (type {2})",
				obj.GetComponent<RhythmSubComponent>(), currentComponent, currentComp);
		}

		// A piece reacts only to its first press until the next swap resets it.
		if (!currentComponent.Interacted)
		{
			currentComponent.Interacted = true;

			// If applicable, remove component from the machine
			if (currentComponent.Removable)
			{
				// Make the component a child of the rigidbody so it gets the rigidbody's transforms
				currentComponent.transform.parent = RemovableRigidbody.transform;

				// Get random direction for removal
				var direction = RemoveDirection.forward;
				var randomDirectionOffset = new Vector3()
				{
					x = UnityEngine.Random.Range(-RemoveVariance.x, RemoveVariance.x),
					y = UnityEngine.Random.Range(-RemoveVariance.y, RemoveVariance.y),
					z = UnityEngine.Random.Range(-RemoveVariance.z, RemoveVariance.z)
				};
				// Offsets are Euler angles in degrees, each axis drawn uniformly within plus or
				// minus its variance, tilting RemoveDirection.forward before it is scaled by
				// RemoveForce.
				direction = Quaternion.Euler(randomDirectionOffset) * direction;
				direction *= RemoveForce;
				// VelocityChange sets the speed directly, ignoring mass.
				RemovableRigidbody.AddForce(direction, ForceMode.VelocityChange);

				// Get random torque
				var torque = new Vector3()
				{
					x = UnityEngine.Random.Range(-RemoveTorqueVariance.x, RemoveTorqueVariance.x),
					y = UnityEngine.Random.Range(-RemoveTorqueVariance.y, RemoveTorqueVariance.y),
					z = UnityEngine.Random.Range(-RemoveTorqueVariance.z, RemoveTorqueVariance.z)
				};
				RemovableRigidbody.AddTorque(torque, ForceMode.VelocityChange);

				// Force it deselected so there's no weird controls issues
				currentComponent.GetComponent<Selectable>().HandleDeselect(null);
			}

			if (OnInteract != null)
			{
				OnInteract(currentComp);
			}
		}
	}

	protected virtual void OnDrawGizmosSelected ()
	{
		// Editor gizmo showing the removal direction as a one-unit line from this object.
		Gizmos.DrawLine(transform.position, transform.position + RemoveDirection.forward);
	}
}
