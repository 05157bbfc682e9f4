using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mod kit: answers a mod's questions about the bomb in play (time, strikes, modules, edgework) and
/// tells it when the bomb is solved or explodes. The game's ModBombInfo, added beside it when the
/// mod loads, fills the handlers; until then every question gets zero, empty or false.
/// </summary>
public class KMBombInfo : MonoBehaviour
{
	/// <summary>
	/// Widget query keys. Each answer is a JSON object, e.g. {"numbatteries":2} for batteries.
	/// </summary>
	public const string QUERYKEY_GET_BATTERIES = "batteries";
	public const string QUERYKEY_GET_INDICATOR = "indicator";
	public const string QUERYKEY_GET_PORTS = "ports";
	public const string QUERYKEY_GET_SERIAL_NUMBER = "serial";

	public delegate bool KMIsBombPresent();

	public Func<float> TimeHandler;

	public Func<string> FormattedTimeHandler;

	public Func<int> StrikesHandler;

	public Func<List<string>> ModuleNamesHandler;

	public Func<List<string>> SolvableModuleNamesHandler;

	public Func<List<string>> SolvedModuleNamesHandler;

	public Func<string, string, List<string>> WidgetQueryResponsesHandler;

	public KMIsBombPresent IsBombPresentHandler;

	/// <summary>
	/// Set by the mod; called when the bomb is defused.
	/// </summary>
	public Action OnBombSolved;

	/// <summary>
	/// Set by the mod; called when the bomb explodes.
	/// </summary>
	public Action OnBombExploded;

	/// <summary>
	/// Seconds left on the bomb's timer.
	/// </summary>
	public float GetTime()
	{
		return TimeHandler != null ? TimeHandler() : 0f;
	}

	public string GetFormattedTime()
	{
		return FormattedTimeHandler != null ? FormattedTimeHandler() : string.Empty;
	}

	public int GetStrikes()
	{
		return StrikesHandler != null ? StrikesHandler() : 0;
	}

	public List<string> GetModuleNames()
	{
		return ModuleNamesHandler != null ? ModuleNamesHandler() : new List<string>();
	}

	public List<string> GetSolvableModuleNames()
	{
		return SolvableModuleNamesHandler != null ? SolvableModuleNamesHandler() : new List<string>();
	}

	public List<string> GetSolvedModuleNames()
	{
		return SolvedModuleNamesHandler != null ? SolvedModuleNamesHandler() : new List<string>();
	}

	public bool IsBombPresent()
	{
		return IsBombPresentHandler != null && IsBombPresentHandler();
	}
}
