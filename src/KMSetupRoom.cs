using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mod kit: a setup room made by a mod. The game's ModSetupRoom, added beside it, builds its spawn
/// points and layout from these places.
/// </summary>
public class KMSetupRoom : MonoBehaviour
{
	public Transform PlayerSpawnPosition;

	public Transform BombBinderSpawn;

	public Transform DossierSpawn;

	public Transform FreeplayDeviceSpawn;

	public Transform ModManagerHoldableSpawn;

	/// <summary>
	/// Extra places for mod holdables, each with its cell in the room's selection grid.
	/// </summary>
	public List<HoldableSpawnPoint> HoldableSpawnPoints = new List<HoldableSpawnPoint>();

	public GameObject CameraAnimator;

	/// <summary>
	/// True to play in this room at the game's mod quality level instead of the player's.
	/// </summary>
	public bool UseModQualitySettings;
}
