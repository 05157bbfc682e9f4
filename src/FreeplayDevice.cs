/*
 * Drives a briefcase-style device where the player sets bomb time, module count, needy, hardcore
 * and mods-only options, then starts a freeplay game. Start loads saved or default settings into
 * CurrentSettings. It also wires each keypad button and toggle switch to a handler that changes
 * one field, clamps it and calls RefreshText to redraw the labels and difficulty indicator.
 * Highlighting a control moves the attached FreeplayScreen to that control's state. Picking the
 * device up opens the lid and shows its contents, and letting go closes it. Each frame the module
 * cap is recomputed, and StartGame saves the settings and passes them to the gameplay state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Missions;
using UnityEngine;
using System.Runtime;
using Assets.Scripts.Settings;
using Assets.Scripts.Progression;
using DarkTonic.MasterAudio;
using Assets.Scripts.Props;
using Assets.Scripts.Services;
using log4net;
using TMPro;

public class FreeplayDevice : MonoBehaviour
{
	protected Animator animator;
	protected bool isOpen;
	/// <summary>
	/// Largest module count the mod bombs allow, read once in Start and kept as a floor for
	/// maxModules.
	/// </summary>
	private int maxModBombModules;
	/// <summary>
	/// Current upper bound for ModuleCount and the base of the time cap; once computed it is never
	/// below MAX_MODULE_COUNT.
	/// </summary>
	private int maxModules;

	public KeypadButton TimeIncrement;
	public KeypadButton TimeDecrement;
	public TextMeshPro TimeText;

	public KeypadButton ModuleCountIncrement;
	public KeypadButton ModuleCountDecrement;
	public TextMeshPro ModuleCountText;

	public ToggleSwitch NeedyToggle;
	public TextMeshPro NeedyText;

	public ToggleSwitch HardcoreToggle;
	public TextMeshPro HardcoreText;

	public KeypadButton StartButton;

	public DifficultyIndicator DifficultyIndicator;

	public ToggleSwitch ModsOnly;
	public GameObject ModsOnlyLabel;

	public FreeplayScreen Screen;

	public List<GameObject> ObjectsToDisableOnLidClose;

	public FreeplaySettings CurrentSettings { get; protected set; }

	protected static ILog logger = LogManager.GetLogger(typeof(FreeplayDevice));

	public static int MIN_MODULE_COUNT = 3;
	public static int MAX_MODULE_COUNT = 11;
	public static float MIN_SECONDS_TO_SOLVE = 30f;
	public static float MAX_SECONDS_TO_SOLVE = 600f;
	/// <summary>
	/// Seconds added or removed by each press of the time buttons.
	/// </summary>
	protected static readonly float TIMER_INCREMENT = 30f;

	protected virtual void Start()
	{
		animator = GetComponent<Animator>();
		GetComponent<Selectable>().OnInteract += PickUp;

		// Reuses the settings recorded by the last StartGame unless none exist or the demo
		// settings ask to forget them.
		var lastSettings = ProgressionManager.Instance.GetLastFreeplaySettings();
		var forgetLastGameSettings = DemoManager.Instance.Settings != null && DemoManager.Instance.Settings.ForgetLastGameSettings;
		if (lastSettings != null && !forgetLastGameSettings)
		{
			CurrentSettings = lastSettings;
		}
		else
		{
			CurrentSettings = FreeplaySettings.CreateDefaultFreeplaySettings();
		}

		TimeIncrement.OnPush += IncreaseTime;
		TimeDecrement.OnPush += DecreaseTime;

		ModuleCountIncrement.OnPush += IncreaseModuleCount;
		ModuleCountDecrement.OnPush += DecreaseModuleCount;

		NeedyToggle.OnToggle += ToggleNeedy;
		HardcoreToggle.OnToggle += ToggleHardcore;

		StartButton.OnPush += StartGame;

		// On these toggles, Left and Right return true from ConsumeLeftRightInputs and every other
		// direction returns false.
		NeedyToggle.OnHandleDirection += ConsumeLeftRightInputs;
		HardcoreToggle.OnHandleDirection += ConsumeLeftRightInputs;

		NeedyToggle.SetInitialState(CurrentSettings.HasNeedy);
		HardcoreToggle.SetInitialState(CurrentSettings.IsHardCore);

		GetComponent<FloatingHoldable>().OnLetGo += OnLetGo;

		// The mods-only switch is offered only when mods are enabled and at least one solvable mod
		// module exists; otherwise it is made unselectable and its label renderers are hidden.
		if (ModManager.Instance.AreModsEnabled() && ModManager.Instance.GetSolvableBombModules().Count > 0)
		{
			ModsOnly.SetInitialState(CurrentSettings.OnlyMods);
			ModsOnly.OnToggle += ToggleModsOnly;
			ModsOnly.GetComponent<Selectable>().SelectableArea.ActivateSelectableArea();
			// With the switch available, pressing Right on the start button moves selection to it.
			StartButton.OnHandleDirection += SwitchToKeyAndConsumeInputs;
		}
		else
		{
			ModsOnly.GetComponent<Selectable>().SelectableArea.DeactivateSelectableArea();
			ModsOnly.GetComponent<Selectable>().enabled = false;
			var renderers = ModsOnlyLabel.GetComponentsInChildren<Renderer>();
			foreach (var renderer in renderers)
			{
				renderer.enabled = false;
			}
			// Without the switch, the start button treats Left and Right the same way the toggles
			// do.
			StartButton.OnHandleDirection += ConsumeLeftRightInputs;
		}

		RefreshText();
		SetupScreen();
		// isOpen is still false here, so this deactivates the lid contents until PickUp opens the
		// device.
		HideContents();
		// The cap is set after RefreshText, so any clamping of a saved ModuleCount against it
		// happens in UpdateMaxModules on the first Update.
		maxModBombModules = ModManager.Instance.GetMaximumModules();
		maxModules = Mathf.Max(maxModBombModules, MAX_MODULE_COUNT);
	}

	protected void Update()
	{
		// Runs every frame so that a room override chosen after Start still changes the cap.
		UpdateMaxModules();
	}
	// a room that overrides the bomb prefab can change the max module cap,
	// so we update the max and cap the module count if it runs past it.
	protected void UpdateMaxModules()
	{
		if (GameplayState.GameplayRoomPrefabOverride != null && GameplayState.GameplayRoomPrefabOverride.GetComponent<GameplayRoom>().BombPrefabOverride != null)
		{
			// Example: with MAX_MODULE_COUNT 11, a room bomb allowing 23 and mods allowing 15, the
			// cap is 23; the largest of the three limits wins.
			int roomMaxModules = GameplayState.GameplayRoomPrefabOverride.GetComponent<GameplayRoom>().BombPrefabOverride.GetComponent<Bomb>().GetMaxModules();
			maxModules = Mathf.Max(MAX_MODULE_COUNT, roomMaxModules);
			maxModules = Mathf.Max(maxModules, maxModBombModules);
		}
		else
		{
			maxModules = Mathf.Max(maxModBombModules, MAX_MODULE_COUNT);
		}

		// Only lowering is needed here: a count above a smaller cap is pulled down and the labels
		// are redrawn.
		if (CurrentSettings.ModuleCount > maxModules)
		{
			CurrentSettings.ModuleCount = maxModules;
			RefreshText();
		}
	}

	protected void SetupScreen()
	{
		// Each handler puts the screen into the state for its control, and the screen's setter
		// redraws its text and LEDs.
		TimeIncrement.GetComponent<Selectable>().OnHighlight += () => Screen.CurrentState = FreeplayScreen.State.Time;
		TimeDecrement.GetComponent<Selectable>().OnHighlight += () => Screen.CurrentState = FreeplayScreen.State.Time;
		ModuleCountIncrement.GetComponent<Selectable>().OnHighlight += () => Screen.CurrentState = FreeplayScreen.State.Modules;
		ModuleCountDecrement.GetComponent<Selectable>().OnHighlight += () => Screen.CurrentState = FreeplayScreen.State.Modules;
		NeedyToggle.GetComponent<Selectable>().OnHighlight += () => Screen.CurrentState = FreeplayScreen.State.Needy;
		HardcoreToggle.GetComponent<Selectable>().OnHighlight += () => Screen.CurrentState = FreeplayScreen.State.Hardcore;
		ModsOnly.GetComponent<Selectable>().OnHighlight += () => Screen.CurrentState = FreeplayScreen.State.ModsOnly;
		StartButton.GetComponent<Selectable>().OnHighlight += () => Screen.CurrentState = FreeplayScreen.State.Start;
	}


	protected void IncreaseTime()
	{
		// As add more modules we need to increase the maximum amount of time we can get due to increased risk and reward
		float curMaxTime = MAX_SECONDS_TO_SOLVE + ((maxModules - MAX_MODULE_COUNT) * 60);
		// The cap grows by 60 s for each module above MAX_MODULE_COUNT, so a maxModules of 11
		// gives 600 s and 23 gives 600 + 12 * 60 = 1320 s; a saved time above a lower cap is
		// pulled down on the next press.
		CurrentSettings.Time = Mathf.Clamp(CurrentSettings.Time + TIMER_INCREMENT, MIN_SECONDS_TO_SOLVE, curMaxTime);
		RefreshText();
	}

	protected void DecreaseTime()
	{
		// Uses the same cap as IncreaseTime, and a press at 30 s leaves the time at 30 s.
		float curMaxTime = MAX_SECONDS_TO_SOLVE + ((maxModules - MAX_MODULE_COUNT) * 60);
		CurrentSettings.Time = Mathf.Clamp(CurrentSettings.Time - TIMER_INCREMENT, MIN_SECONDS_TO_SOLVE, curMaxTime);
		RefreshText();
	}

	protected void EnableHardcore()
	{
		// Sets the flag directly without moving HardcoreToggle; only the labels and indicator are
		// refreshed.
		CurrentSettings.IsHardCore = true;
		RefreshText();
	}

	protected void DisableHardcore()
	{
		CurrentSettings.IsHardCore = false;
		RefreshText();
	}

	protected void IncreaseModuleCount()
	{
		// The count stays between MIN_MODULE_COUNT and the current maxModules, so a press at
		// either end leaves it unchanged.
		CurrentSettings.ModuleCount = Mathf.Clamp(CurrentSettings.ModuleCount + 1, MIN_MODULE_COUNT, maxModules);
		RefreshText();
	}

	protected void DecreaseModuleCount()
	{
		CurrentSettings.ModuleCount = Mathf.Clamp(CurrentSettings.ModuleCount - 1, MIN_MODULE_COUNT, maxModules);
		RefreshText();
	}

	protected void ToggleNeedy(bool isEnabled)
	{
		// Called through OnToggle with the switch's new state, so the flag follows the switch
		// position.
		CurrentSettings.HasNeedy = isEnabled;
		RefreshText();
	}

	protected void ToggleHardcore(bool isEnabled)
	{
		CurrentSettings.IsHardCore = isEnabled;
		RefreshText();
	}

	protected void ToggleModsOnly(bool isEnabled)
	{
		CurrentSettings.OnlyMods = isEnabled;
		RefreshText();
	}

	protected void RefreshText()
	{
		// Shows whole minutes and two-digit seconds, so 90 s becomes 1:30 and 600 s becomes 10:00.
		TimeSpan t = TimeSpan.FromSeconds(CurrentSettings.Time);
		TimeText.text = string.Format("{0}:{1:00}", (int)t.TotalMinutes, t.Seconds);
		ModuleCountText.text = string.Format("{0}", CurrentSettings.ModuleCount);

		// The on and off labels are localization terms rather than literal text.
		Localization.SetTerm(CurrentSettings.HasNeedy ? "FreeplayDevice/label_on" : "FreeplayDevice/label_off", NeedyText.gameObject);
		Localization.SetTerm(CurrentSettings.IsHardCore ? "FreeplayDevice/label_on" : "FreeplayDevice/label_off", HardcoreText.gameObject);

		DifficultyIndicator.Configure(CurrentSettings.Time, CurrentSettings.ModuleCount, CurrentSettings.HasNeedy, CurrentSettings.IsHardCore);
	}

	[ContextMenu("Push Start Button")]
	protected void StartGame()
	{
		// Settings are recorded before the scene change so the next Start of this device can
		// reload them.
		ProgressionManager.Instance.RecordStartedAGame();
		ProgressionManager.Instance.RecordLastFreeplaySettings(CurrentSettings);
		GameplayState.MissionToLoad = FreeplayMissionGenerator.FREEPLAY_MISSION_ID;
		// GameplayState receives this same CurrentSettings object along with the freeplay mission
		// id set just above.
		GameplayState.FreeplaySettings = CurrentSettings;
		SceneManager.Instance.EnterGameplayState(false);
	}

	protected bool ConsumeLeftRightInputs(InteractiveObject obj, BombGame.Direction direction)
	{
		// Returns true only for Left or Right.
		return (direction == BombGame.Direction.Left || direction == BombGame.Direction.Right);
	}

	protected bool SwitchToKeyAndConsumeInputs(InteractiveObject obj, BombGame.Direction direction)
	{
		// Left is swallowed outright; Right is swallowed too but first moves selection to the
		// mods-only switch.
		if (direction == BombGame.Direction.Left) 
		{
			return true;
		}
		else if (direction == BombGame.Direction.Right) 
		{
			KTInputManager.Instance.SelectableManager.Select(ModsOnly.GetComponent<Selectable>(), true);
			return true;
		}

		// Up, Down and any other direction are left unhandled.
		return false;
	}

	protected bool PickUp()
	{
		if (!isOpen)
		{
			// isOpen must be set before ShowContents, which acts only while open; a pick-up while
			// already open just returns true.
			isOpen = true;
			ShowContents();
			animator.SetBool("IsOpen", true);
		}

		return true;
	}

	protected void OnLetGo()
	{
		// Releasing the device always resets the screen to its start state, even when the lid was
		// already closed.
		Screen.CurrentState = FreeplayScreen.State.Start;
		if (isOpen)
		{
			isOpen = false;
			// The animator parameter is set only while the device is active in the hierarchy.
			if(animator.gameObject.activeInHierarchy) animator.SetBool("IsOpen", false);
		}
	}

	public void PlayBriefcaseOpenSfx() 
	{
		// Plays the latch sound at the device's position without keeping a handle to it.
		MasterAudio.PlaySound3DAtTransformAndForget("briefcase_latch_open", transform);
	}

	public void PlayBriefcaseCloseSfx() 
	{
		MasterAudio.PlaySound3DAtTransformAndForget("briefcase_latch_close", transform);
	}

	public void HideContents()
	{
		// Acts only while closed, and null entries in the list are skipped.
		if (!isOpen && ObjectsToDisableOnLidClose != null)
		{
			foreach (var obj in ObjectsToDisableOnLidClose)
			{
				if (obj != null)
				{
					obj.SetActive(false);
				}
			}
		}
	}

	public void ShowContents()
	{
		if (isOpen && ObjectsToDisableOnLidClose != null)
		{
			foreach (var obj in ObjectsToDisableOnLidClose)
			{
				if (obj != null)
				{
					obj.SetActive(true);
				}
			}
			// The contents are reactivated first, then the indicator and labels are refreshed on
			// the now-active objects.
			DifficultyIndicator.Configure(CurrentSettings.Time, CurrentSettings.ModuleCount, CurrentSettings.HasNeedy, CurrentSettings.IsHardCore);
			RefreshText();
		}
	}
}
