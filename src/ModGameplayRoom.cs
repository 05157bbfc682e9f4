using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A gameplay room made by a mod, working as a game room: its layout comes from the KMGameplayRoom
/// beside it and the props from the mod manager's default prefabs.
/// </summary>
public class ModGameplayRoom : GameplayRoom
{
	/// <summary>
	/// Copies the proxy's places onto this room. Safe to call again; the spawn points are made once.
	/// </summary>
	public void CopySettingsFromProxy()
	{
		KMGameplayRoom proxy = GetComponent<KMGameplayRoom>();

		// A 5 by 4 selection grid, like the setup rooms.
		Selectable selectable = GetComponent<Selectable>();
		if (selectable == null)
		{
			selectable = gameObject.AddComponent<Selectable>();
			selectable.Children = new Selectable[20];
			selectable.ChildRowLength = 5;
		}

		if (BombSpawnPosition == null)
		{
			BombSpawnPosition = HoldableSpawnPoint.CreateHoldableSpawnPoint(proxy.BombSpawnPosition.gameObject, new Vector3(0.102f, 1.25f, -1.05f), Quaternion.Euler(13.5f, 0f, 0f), 2, 2, 2);
		}
		if (DossierSpawn == null)
		{
			DossierSpawn = HoldableSpawnPoint.CreateHoldableSpawnPoint(proxy.DossierSpawn.gameObject, new Vector3(0.305f, 1.265f, -1.22f), Quaternion.Euler(13.5f, 39.6f, 0f), 3, 4, 2);
		}

		PlayerSpawnPosition = proxy.PlayerSpawnPosition;
		HoldableSpawnPoints = new List<HoldableSpawnPoint>(proxy.HoldableSpawnPoints);
		DossierMenuPrefab = ModManager.Instance.ModDefaultPrefabs.DossierPrefab;
	}

	/// <summary>
	/// The mod lights its own room.
	/// </summary>
	public override void ActivateCeilingLights()
	{
		base.ActivateCeilingLights();

		KMGameplayRoom proxy = GetComponent<KMGameplayRoom>();
		if (proxy.OnLightChange != null)
		{
			proxy.OnLightChange(true);
		}
	}
}
