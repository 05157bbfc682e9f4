/*
 * Adds an alarm clock and emergency lights to the gameplay room, and registers pacing actions that
 * trigger them. During Awake the inherited flow calls SpawnObjects, which places the clock and
 * puts its Selectable into the room's selection grid. Start collects every EmergencyLight in the
 * scene before the base Start builds the pacing list. OnRoundEnd turns the lights and the clock
 * off again.
 */
using Assets.Scripts.Pacing;
using Assets.Scripts.Platform;
using Assets.Scripts.Props;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacilityRoom : GameplayRoom
{
	public static readonly string LIGHTS_NORMAL_NAME = "Normal";

	public static readonly string LIGHTS_OFF_NAME = "LightsOff";

	public static readonly string LIGHTS_EMERGENCY_NAME = "EmergencyRed";

	public static readonly string LIGHTS_BUZZ_NAME = "LightsOnBuzz";

	public GameObject AlarmClockPrefab;

	public Transform AlarmClockSpawnNonVR;

	public HoldableSpawnPoint AlarmClockSpawn;

	protected List<EmergencyLight> emergencyLights;

	protected AlarmClock alarmClock;

	public override void SpawnObjects()
	{
		base.SpawnObjects();
		// VR uses the holdable spawn point's transform for the pose, and non-VR uses a separate
		// transform. Either way, the HoldableTarget and the grid cell come from the VR spawn
		// point.
		Transform parent = AbstractPlatformUtil.Instance.IsVRMode() ? AlarmClockSpawn.transform : AlarmClockSpawnNonVR;
		GameObject gameObject = UnityEngine.Object.Instantiate(AlarmClockPrefab, parent.transform.position, parent.transform.rotation);
		gameObject.transform.parent = base.transform;
		alarmClock = gameObject.GetComponentInChildren<AlarmClock>();
		alarmClock.GetComponent<Selectable>().Parent = GetComponent<Selectable>();
		alarmClock.GetComponent<FloatingHoldable>().HoldableTarget = AlarmClockSpawn.HoldableTarget;
		// Children is a flat row-major grid. With ChildRowLength 3, X 2 and Y 1, the clock goes to
		// index 3 * 1 + 2 = 5 and replaces whatever was there.
		int index = GetComponent<Selectable>().ChildRowLength * AlarmClockSpawn.SelectableIndexY + AlarmClockSpawn.SelectableIndexX;
		GetComponent<Selectable>().Children[index] = alarmClock.GetComponent<Selectable>();
	}

	protected override void Start()
	{
		emergencyLights = new List<EmergencyLight>(UnityEngine.Object.FindObjectsOfType<EmergencyLight>());
		base.Start();
	}

	public override void SetInitialState()
	{
		base.SetInitialState();
		CeilingLight.KillLights();
	}

	protected override void PopulatePacingActions()
	{
		// Clearing first means a repeated call rebuilds the list instead of appending duplicates.
		PacingActions.Clear();
		PacingAction emergencyLightsAction = new PacingAction("Turn on Emergency Lights", PaceEvent.OneMinuteLeft)
		{
			Action = TurnOnEmergencyLights
		};
		PacingAction alarmClockAction = new PacingAction("Turn on Alarm Clock", PaceEvent.Idle_DoingWell)
		{
			Action = TurnOnAlarmClock
		};
		// Cutting the lights is only offered when a ceiling light is assigned, because
		// CutTheLights dereferences it.
		if (CeilingLight != null)
		{
			PacingAction cutTheLightsAction = new PacingAction("Cut the lights", PaceEvent.Idle_DoingWell)
			{
				Action = CutTheLights
			};
			PacingActions.Add(cutTheLightsAction);
		}
		PacingActions.Add(emergencyLightsAction);
		PacingActions.Add(alarmClockAction);
	}

	public override void OnRoundEnd()
	{
		TurnOffEmergencyLights();
		alarmClock.TurnOff();
	}

	/// <summary>
	/// ContextMenu lets this run by hand from the component's inspector menu.
	/// </summary>
	[ContextMenu("Test Pacing: Emergency Lights")]
	protected void TurnOnEmergencyLights()
	{
		foreach (EmergencyLight emergencyLight in emergencyLights)
		{
			emergencyLight.Activate();
		}
	}

	protected void TurnOffEmergencyLights()
	{
		foreach (EmergencyLight emergencyLight in emergencyLights)
		{
			emergencyLight.Deactivate();
		}
	}

	protected void TurnOnAlarmClock()
	{
		alarmClock.TurnOn();
	}

	[ContextMenu("Test Pacing: Cut The Lights")]
	protected void CutTheLights()
	{
		StartCoroutine(CeilingLight.CutTheLightsRoutine());
	}
}
