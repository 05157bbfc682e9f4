using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mod kit: a gameplay room made by a mod. The game's ModGameplayRoom, added beside it, builds its
/// spawn points from these places and tells the mod when the lights change.
/// </summary>
public class KMGameplayRoom : MonoBehaviour
{
	public Transform PlayerSpawnPosition;

	public Transform BombSpawnPosition;

	public Transform DossierSpawn;

	/// <summary>
	/// Extra places for mod holdables, each with its cell in the room's selection grid.
	/// </summary>
	public List<HoldableSpawnPoint> HoldableSpawnPoints = new List<HoldableSpawnPoint>();

	/// <summary>
	/// Set by the mod; called with true when the room's lights should come on.
	/// </summary>
	public Action<bool> OnLightChange;
}
