/*
 * Base class for every room, holding spawn references and virtual hooks that subclasses override
 * for spawning, pacing, lighting and round end. Start builds pacing actions through
 * PopulatePacingActions, and Update lets a menu hotkey open or close the MainMenu. SetInitialState
 * adds motion-control colliders when that input mode is active. ResetRoom resets every
 * FloatingHoldable in the scene and then notifies OnRoomReset listeners.
 */
using Assets.Scripts.Pacing;
using Assets.Scripts.Platform;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Room : MonoBehaviour
{
	public HoldableSpawnPoint BombSpawnPosition;

	public Transform PlayerSpawnPosition;

	public GameObject[] StaticBatchRootObjects;

	public ShadowInfo ShadowInfo;

	public GameObject CameraAnimator;

	[Tooltip("A tree of static colliders that are only instatiated when motion controls are active.")]
	public GameObject MotionControlStaticCollidersPrefab;

	public Action OnRoomReset;

	public List<PacingAction> PacingActions = new List<PacingAction>();

	public MainMenu MainMenu
	{
		get;
		protected set;
	}

	protected virtual void Start()
	{
		PopulatePacingActions();
	}

	public virtual void CombineStaticBatches()
	{
		if (StaticBatchRootObjects != null)
		{
			foreach (GameObject go in StaticBatchRootObjects)
			{
				StaticCombiner.CombineStatic(go);
			}
		}
	}

	protected virtual void PopulatePacingActions()
	{
	}

	public virtual void SetInitialState()
	{
		if (KTInputManager.Instance.IsMotionControlMode())
		{
			SetupMotionControlState();
		}
	}

	public virtual void SetupMotionControlState()
	{
		// Each call instantiates a new copy of the collider tree at the world origin, and
		// parenting it to the room keeps it there.
		if (!(MotionControlStaticCollidersPrefab == null))
		{
			GameObject collidersObject = UnityEngine.Object.Instantiate(MotionControlStaticCollidersPrefab, Vector3.zero, Quaternion.identity);
			collidersObject.transform.parent = base.transform;
			collidersObject.name = "MotionControlColliders";
		}
	}

	public virtual void ActivateCeilingLights()
	{
	}

	public virtual void OnRoundEnd()
	{
	}

	protected virtual void Update()
	{
		// The hotkey acts only when a menu exists, the platform allows it and a root selectable is
		// set. If the held holdable is not the menu, the menu is selected and interacted with;
		// otherwise the hotkey cancels.
		if (MainMenu != null && AbstractPlatformUtil.Instance.AllowMenuHotkey() && KTInputManager.Instance.RootSelectable != null && KTInputManager.Instance.MenuHotkeyDown())
		{
			if (KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable() != MainMenu.FloatingHoldable)
			{
				KTInputManager.Instance.SelectableManager.Select(MainMenu.Selectable, false);
				KTInputManager.Instance.SelectableManager.HandleInteract();
			}
			else
			{
				KTInputManager.Instance.HandleCancel();
			}
		}
	}

	public virtual void ResetRoom()
	{
		// FindObjectsOfType searches the whole scene, so holdables outside this room are reset
		// too.
		FloatingHoldable[] floatingHoldables = UnityEngine.Object.FindObjectsOfType<FloatingHoldable>();
		foreach (FloatingHoldable floatingHoldable in floatingHoldables)
		{
			floatingHoldable.Reset();
		}
		if (OnRoomReset != null)
		{
			OnRoomReset();
		}
	}

	protected void ResetObject(GameObject go, GameObject spawn)
	{
		go.transform.position = spawn.transform.position;
		go.transform.rotation = spawn.transform.rotation;
		if (go.GetComponent<Rigidbody>() != null)
		{
			go.GetComponent<Rigidbody>().velocity = Vector3.zero;
			go.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
	}

	protected virtual void UpdateQualityLevel()
	{
		if (AbstractPlatformUtil.Instance.IsDynamicQualitySettingsSupported())
		{
			QualitySettings.SetQualityLevel(AbstractPlatformUtil.Instance.OriginalQualityLevel);
		}
	}
}
