/*
 * Spawns a bomb binder, shows the finished game's result in it, and hands it to the player. Awake
 * creates and configures the binder once. ShowResult picks the result page, schedules the cover to
 * open after a delay, and makes the player hold the binder. The dismiss callback it supplies moves
 * the binder's rest pose, releases it, and closes the cover after another delay.
 */
using Assets.Scripts;
using Assets.Scripts.Records;
using Assets.Scripts.Tournaments;
using Assets.Scripts.Utility;
using System;
using UnityEngine;

public class PostGameRoom : Room
{
	public BombBinder BombBinderPrefab;

	public Transform BombBinderSpawnPosition;

	public Transform BombBinderDropPosition;

	public float BombBinderPickupDuration = 1f;

	public float BombBinderDropDuration = 0.5f;

	public float BombBinderOpenDelay;

	public float BombBinderCloseDelay;

	public GameObject FloorLight;

	[HideInInspector]
	public BombBinder BombBinder;

	protected Coroutine bombBinderOpeningRoutine;

	protected void Awake()
	{
		BombBinder = UnityEngine.Object.Instantiate(BombBinderPrefab, BombBinderSpawnPosition.position, BombBinderSpawnPosition.rotation) as BombBinder;
		BombBinder.transform.parent = base.transform;
		FloatingHoldable component = BombBinder.GetComponent<FloatingHoldable>();
		component.IgnoreMotionControls = true;
		component.ReturnToPositionTime = BombBinderDropDuration;
		component.PickupTime = BombBinderPickupDuration;
		FloorLight.SetActive(true);
	}

	public void ShowResult(ResultPage.OnDismissEvent onDismiss)
	{
		LightmapRoom component = GetComponent<LightmapRoom>();
		component.SetConfig(component.DefaultLightingConfig);
		FloatingHoldable binderHoldable = BombBinder.GetComponent<FloatingHoldable>();
		// Wraps the caller's callback. Before passing on the user's action, it points the binder's
		// original pose at the drop point, makes the player let go, and schedules the cover to
		// close.
		ResultPage.OnDismissEvent onDismiss2 = delegate(ResultPage.UserAction action)
		{
			binderHoldable.OrigPosition = BombBinderDropPosition.position;
			binderHoldable.OrigRotation = BombBinderDropPosition.rotation;
			KTInputManager.Instance.LetGo();
			if (KTInputManager.Instance.IsMotionControlMode())
			{
				BombBinder.GetComponent<Rigidbody>().isKinematic = true;
			}
			StartCoroutine(Util.PerformDelegateAfterDelayRoutine(BombBinderCloseDelay, delegate
			{
				// If the cover has not opened yet, the pending open is cancelled so it cannot
				// reopen after closing.
				if (bombBinderOpeningRoutine != null)
				{
					StopCoroutine(bombBinderOpeningRoutine);
					bombBinderOpeningRoutine = null;
				}
				BombBinder.CloseCover();
			}));
			if (onDismiss != null)
			{
				onDismiss(action);
			}
		};
		GameRecord currentRecord = RecordManager.Instance.GetCurrentRecord();
		// A running tournament takes precedence. Otherwise, freeplay records and other records
		// each split on whether the bomb was defused.
		if (TournamentManager.Instance.IsRunningTournament())
		{
			BombBinder.ShowResultTournamentPage(onDismiss2);
		}
		else if (currentRecord.FreeplaySettings != null)
		{
			if (currentRecord.Result == GameResultEnum.Defused)
			{
				BombBinder.ShowResultFreeplayDefused(onDismiss2);
			}
			else
			{
				BombBinder.ShowResultFreeplayExploded(onDismiss2);
			}
		}
		else if (currentRecord.Result == GameResultEnum.Defused)
		{
			BombBinder.ShowResultDefused(onDismiss2);
		}
		else
		{
			BombBinder.ShowResultExploded(onDismiss2);
		}
		bombBinderOpeningRoutine = StartCoroutine(Util.PerformDelegateAfterDelayRoutine(BombBinderOpenDelay, delegate
		{
			BombBinder.OpenCover();
			bombBinderOpeningRoutine = null;
		}));
		if (KTInputManager.Instance.IsMotionControlMode())
		{
			KTInputManager.Instance.MotionControls.ForceGrab(binderHoldable.gameObject, false);
		}
		else
		{
			KTInputManager.Instance.SelectableManager.Hold(binderHoldable);
		}
	}
}
