/*
 * Groups the named holdable spawn points that SetupRoom chooses between as one layout.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetupSpawnPoints : MonoBehaviour
{
	public HoldableSpawnPoint Bombs;

	public HoldableSpawnPoint FreePlay;

	public HoldableSpawnPoint Manual;

	public HoldableSpawnPoint Menu;

	public HoldableSpawnPoint Mods;

	public List<HoldableSpawnPoint> AdditionalSpawnPoints;
}
