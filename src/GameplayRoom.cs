/*
 * Base for rooms where a round is played. Awake runs the virtual SpawnObjects, which subclasses
 * extend, and then restores the quality level.
 */
using Assets.Scripts.DossierMenu;
using Assets.Scripts.Pacing;
using Assets.Scripts.Platform;
using Assets.Scripts.Props;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameplayRoom : Room
{
	public CeilingLight CeilingLight;

	public MainMenu DossierMenuPrefab;

	public HoldableSpawnPoint DossierSpawn;

	public GameObject BombPrefabOverride;

	public List<HoldableSpawnPoint> HoldableSpawnPoints;

	protected void Awake()
	{
		SpawnObjects();
		UpdateQualityLevel();
	}

	public virtual void SpawnObjects()
	{
		// The dossier menu is initialized before its HoldableTarget is set, and it opens the
		// gameplay page when picked up.
		MainMenu = UnityEngine.Object.Instantiate(DossierMenuPrefab, DossierSpawn.transform.position, DossierSpawn.transform.rotation) as MainMenu;
		MainMenu.Selectable.Parent = GetComponent<Selectable>();
		MainMenu.transform.parent = base.transform;
		MainMenu.transform.localScale = Vector3.one;
		MainMenu.FloatingHoldable.Initialize();
		MainMenu.FloatingHoldable.HoldableTarget = DossierSpawn.HoldableTarget;
		MainMenu.PageToShowOnPickup = MenuPageEnum.GameplayMenu;
	}

	public override void ActivateCeilingLights()
	{
		// Rooms with no ceiling light assigned skip this.
		if (CeilingLight != null)
		{
			CeilingLight.TurnOn(false);
		}
	}

	public virtual void StartRound()
	{
	}
}
