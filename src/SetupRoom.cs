/*
 * Spawns the pre-game holdables: the freeplay device, bomb binder and dossier menu, plus a mod
 * manager, manual and tournament whiteboard when their prefabs are set. Awake reads the
 * spawn-point set once and places each holdable at its spawn point. It parents each one to the
 * room with unit local scale, links its Selectable under the room's, and gives it that spawn's
 * HoldableTarget. SetInitialState then resets the room and applies the normal lighting
 * configuration.
 */
using Assets.Scripts;
using Assets.Scripts.Platform;
using System;
using UnityEngine;

public class SetupRoom : Room
{
	public static readonly string LIGHTS_NORMAL_NAME = "Normal";

	public FreeplayDevice FreeplayDevicePrefab;

	public BombBinder BombBinderPrefab;

	public MainMenu DossierMenuPrefab;

	public ModManagerHoldable ModManagerHoldablePrefab;

	public ManualHoldable ManualHoldablePrefab;

	public SetupSpawnPoints LegacySpawnPoints;

	public SetupSpawnPoints ManualBombsMenu;

	public SetupSpawnPoints ManualFreeplayBombsMenu;

	public Chair Chair;

	public ElevatorSwitch ElevatorSwitch;

	public TournamentWhiteboard TournamentWhiteboardPrefab;

	public Transform TournamentWhiteboardSpawn;

	public FreeplayDevice FreeplayDevice
	{
		get;
		protected set;
	}

	public BombBinder BombBinder
	{
		get;
		protected set;
	}

	public TournamentWhiteboard TournamentWhiteboard
	{
		get;
		protected set;
	}

	public ModManagerHoldable ModManagerHoldable
	{
		get;
		protected set;
	}

	public ManualHoldable ManualHoldable
	{
		get;
		protected set;
	}

	public SetupSpawnPoints CurrentSetupSpawnPoints
	{
		// Evaluated on every read. The platform's legacy flag wins, then the layout that allows
		// freeplay, and otherwise the plain bombs menu layout.
		get
		{
			if (AbstractPlatformUtil.Instance.UseLegacySeupSpawnPoints())
			{
				return LegacySpawnPoints;
			}
			if (SetupState.ShouldAllowFreeplayDevice)
			{
				return ManualFreeplayBombsMenu;
			}
			return ManualBombsMenu;
		}
	}

	protected void Awake()
	{
		// Kept in a local so every object spawns from the same set, even if the property would
		// return a different one later in Awake.
		SetupSpawnPoints currentSetupSpawnPoints = CurrentSetupSpawnPoints;
		FreeplayDevice = (UnityEngine.Object.Instantiate(FreeplayDevicePrefab, currentSetupSpawnPoints.FreePlay.transform.position, currentSetupSpawnPoints.FreePlay.transform.rotation) as FreeplayDevice);
		FreeplayDevice.GetComponent<Selectable>().Parent = GetComponent<Selectable>();
		FreeplayDevice.transform.parent = base.transform;
		// Assigning transform.parent keeps the world scale, so the local scale is set back to one
		// to inherit the room's scale instead.
		FreeplayDevice.transform.localScale = Vector3.one;
		FreeplayDevice.GetComponent<FloatingHoldable>().HoldableTarget = currentSetupSpawnPoints.FreePlay.HoldableTarget;
		BombBinder = (UnityEngine.Object.Instantiate(BombBinderPrefab, currentSetupSpawnPoints.Bombs.transform.position, currentSetupSpawnPoints.Bombs.transform.rotation) as BombBinder);
		BombBinder.Selectable.Parent = GetComponent<Selectable>();
		BombBinder.transform.parent = base.transform;
		BombBinder.transform.localScale = Vector3.one;
		BombBinder.GetComponent<FloatingHoldable>().HoldableTarget = currentSetupSpawnPoints.Bombs.HoldableTarget;
		if (ModManagerHoldablePrefab != null)
		{
			ModManagerHoldable = (UnityEngine.Object.Instantiate(ModManagerHoldablePrefab, currentSetupSpawnPoints.Mods.transform.position, currentSetupSpawnPoints.Mods.transform.rotation) as ModManagerHoldable);
			ModManagerHoldable.GetComponent<Selectable>().Parent = GetComponent<Selectable>();
			ModManagerHoldable.transform.parent = base.transform;
			ModManagerHoldable.transform.localScale = Vector3.one;
			ModManagerHoldable.GetComponent<FloatingHoldable>().HoldableTarget = currentSetupSpawnPoints.Mods.HoldableTarget;
		}
		// The manual needs its prefab plus either platform support or the AllowInGameManual cheat.
		if (ManualHoldablePrefab != null && (AbstractPlatformUtil.Instance.IsInGameManualSupported() || Cheats.Instance.IsCheatEnabled(Cheats.CheatEnum.AllowInGameManual)))
		{
			ManualHoldable = (UnityEngine.Object.Instantiate(ManualHoldablePrefab, currentSetupSpawnPoints.Manual.transform.position, currentSetupSpawnPoints.Manual.transform.rotation) as ManualHoldable);
			ManualHoldable.GetComponent<Selectable>().Parent = GetComponent<Selectable>();
			ManualHoldable.transform.parent = base.transform;
			ManualHoldable.transform.localScale = Vector3.one;
			ManualHoldable.GetComponent<FloatingHoldable>().HoldableTarget = currentSetupSpawnPoints.Manual.HoldableTarget;
		}
		BombBinder.MissionTableOfContentsPageManager.Init(false);
		MainMenu = (UnityEngine.Object.Instantiate(DossierMenuPrefab, currentSetupSpawnPoints.Menu.transform.position, currentSetupSpawnPoints.Menu.transform.rotation) as MainMenu);
		MainMenu.Selectable.Parent = GetComponent<Selectable>();
		MainMenu.transform.parent = base.transform;
		MainMenu.transform.localScale = Vector3.one;
		MainMenu.FloatingHoldable.Initialize();
		MainMenu.FloatingHoldable.HoldableTarget = currentSetupSpawnPoints.Menu.HoldableTarget;
		// Unlike in gameplay rooms, picking up this dossier opens the setup page.
		MainMenu.PageToShowOnPickup = Assets.Scripts.DossierMenu.MenuPageEnum.SetupMenu;
		if (TournamentWhiteboardPrefab != null)
		{
			TournamentWhiteboard = (UnityEngine.Object.Instantiate(TournamentWhiteboardPrefab, TournamentWhiteboardSpawn.transform.position, TournamentWhiteboardSpawn.transform.rotation) as TournamentWhiteboard);
			// Only the start button is linked under the room's Selectable, and the whiteboard gets
			// no HoldableTarget.
			TournamentWhiteboard.TournamentDetailPage.StartButton.Parent = GetComponent<Selectable>();
			TournamentWhiteboard.transform.parent = base.transform;
			TournamentWhiteboard.transform.localScale = Vector3.one;
			TournamentWhiteboard.UpdateState();
		}
		if (Chair != null)
		{
			// The chair follows the player controller's active center transform.
			Chair.TransformToFollow = SceneManager.Instance.PlayerController.GetActiveCenterTransform().transform;
		}
		// Called directly here because Room defines no Awake of its own.
		UpdateQualityLevel();
	}

	public override void SetInitialState()
	{
		base.SetInitialState();
		ResetRoom();
		// Lighting is applied only when this object has a LightmapRoom component.
		if (GetComponent<LightmapRoom>() != null)
		{
			GetComponent<LightmapRoom>().SetConfig(LIGHTS_NORMAL_NAME, false);
		}
	}
}
