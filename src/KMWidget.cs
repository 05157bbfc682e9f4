using System;
using UnityEngine;

/// <summary>
/// Mod kit: makes a mod object an edgework widget that the game may place on the sides of a bomb.
/// The game's ModWidget, added beside it when the mod loads, places it and calls the handlers.
/// </summary>
public class KMWidget : MonoBehaviour
{
	public delegate string QueryResponseDelegate(string queryKey, string queryInfo);

	/// <summary>
	/// Footprint in widget grid cells.
	/// </summary>
	public int SizeX = 1;

	public int SizeZ = 1;

	/// <summary>
	/// Set by the mod; answers a KMBombInfo query key with JSON, or null for keys it does not know.
	/// </summary>
	public QueryResponseDelegate OnQueryRequest;

	/// <summary>
	/// Set by the mod; called when the lights come on and the round starts.
	/// </summary>
	public Action OnWidgetActivate;
}
