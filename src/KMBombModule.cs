using System;
using UnityEngine;

/// <summary>
/// Mod kit: makes a mod object a solvable bomb module. The mod calls HandlePass when the module is
/// solved and HandleStrike on a mistake; the game's ModBombComponent, added beside it when the mod
/// loads, passes both on to the bomb and calls OnActivate when the round starts.
/// </summary>
public class KMBombModule : MonoBehaviour
{
	public delegate bool KMPassEvent();

	public delegate bool KMStrikeEvent();

	/// <summary>
	/// The module's unique ID, which missions and other mods name it by.
	/// </summary>
	public string ModuleType;

	/// <summary>
	/// The name shown to players, e.g. in the mission list and the strike record.
	/// </summary>
	public string ModuleDisplayName;

	/// <summary>
	/// Set by the mod; called when the lights come on and the round starts.
	/// </summary>
	public Action OnActivate;

	/// <summary>
	/// Set by the game.
	/// </summary>
	public KMPassEvent OnPass;

	/// <summary>
	/// Set by the game.
	/// </summary>
	public KMStrikeEvent OnStrike;

	public void HandlePass()
	{
		if (OnPass != null)
		{
			OnPass();
		}
	}

	public void HandleStrike()
	{
		if (OnStrike != null)
		{
			OnStrike();
		}
	}
}
