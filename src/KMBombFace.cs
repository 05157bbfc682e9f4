using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mod kit: one face of a mod bomb casing: the places modules go, the places the timer may go, and
/// the backing behind each module place.
/// </summary>
public class KMBombFace : MonoBehaviour
{
	public List<Transform> Anchors = new List<Transform>();

	public List<Transform> TimerAnchors = new List<Transform>();

	/// <summary>
	/// One backing per anchor, in anchor order.
	/// </summary>
	public List<KMModuleBacking> Backings = new List<KMModuleBacking>();
}
