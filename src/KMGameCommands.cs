using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mod kit: lets a mod start missions, cause strikes and spawn, list or remove bombs. The game's
/// ModGameCommands, added beside it when the mod loads, fills the handlers; until then a command
/// does nothing and a query gets null, empty or false.
/// </summary>
public class KMGameCommands : MonoBehaviour
{
	public delegate void KMStartMissionCommand(string missionId, string seed);

	public delegate void KMStartCustomMissionCommand(KMMission mission, string seed);

	public KMStartMissionCommand OnStartMission;

	public KMStartCustomMissionCommand OnStartCustomMission;

	public Action<string> OnCauseStrike;

	public Func<List<KMBomb>> OnGetBombs;

	public Func<string, KMGeneratorSetting, GameObject, string, KMBomb> OnCreateBomb;

	public Func<KMBomb, bool> OnRemoveSolvedBomb;

	/// <summary>
	/// Starts a mission by its game ID; the seed must be a whole number.
	/// </summary>
	public void StartMission(string missionId, string seed)
	{
		if (OnStartMission != null)
		{
			OnStartMission(missionId, seed);
		}
	}

	public void StartMission(KMMission mission, string seed)
	{
		if (OnStartCustomMission != null)
		{
			OnStartCustomMission(mission, seed);
		}
	}

	/// <summary>
	/// Gives the bomb in play a strike; the reason is recorded as the source of the strike.
	/// </summary>
	public void CauseStrike(string reason)
	{
		if (OnCauseStrike != null)
		{
			OnCauseStrike(reason);
		}
	}

	public List<KMBomb> GetBombs()
	{
		return OnGetBombs != null ? OnGetBombs() : new List<KMBomb>();
	}

	/// <summary>
	/// Spawns a bomb at spawnTarget during gameplay, from the mission with missionId if there is
	/// one, or else from generatorSettings. Null outside gameplay.
	/// </summary>
	public KMBomb CreateBomb(string missionId, KMGeneratorSetting generatorSettings, GameObject spawnTarget, string seed)
	{
		return OnCreateBomb != null ? OnCreateBomb(missionId, generatorSettings, spawnTarget, seed) : null;
	}

	public bool RemoveSolvedBomb(KMBomb bomb)
	{
		return OnRemoveSolvedBomb != null && OnRemoveSolvedBomb(bomb);
	}
}
