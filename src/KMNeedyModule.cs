using System;
using UnityEngine;

/// <summary>
/// Mod kit: makes a mod object a needy module. The game runs its countdown and tells the mod when it
/// starts and stops and when time runs out; the mod calls HandlePass when the player has dealt with
/// it and HandleStrike for a mistake (also when time runs out, if that is a strike for this module).
/// The game's ModNeedyComponent, added beside it when the mod loads, does the game's part.
/// </summary>
public class KMNeedyModule : MonoBehaviour
{
	public delegate bool KMPassEvent();

	public delegate bool KMStrikeEvent();

	public string ModuleType;

	public string ModuleDisplayName;

	/// <summary>
	/// Seconds on the needy timer each time it starts.
	/// </summary>
	public float CountdownTime = 30f;

	/// <summary>
	/// Set by the mod; called when the lights come on and the round starts.
	/// </summary>
	public Action OnActivate;

	/// <summary>
	/// Set by the mod; called each time the countdown starts.
	/// </summary>
	public Action OnNeedyActivation;

	/// <summary>
	/// Set by the mod; called when the countdown stops: the module was dealt with, time ran out or
	/// the bomb is over.
	/// </summary>
	public Action OnNeedyDeactivation;

	/// <summary>
	/// Set by the mod; called when the countdown reaches zero.
	/// </summary>
	public Action OnTimerExpired;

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
