using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mod kit: a bomb casing made by a mod. The game's ModBomb, added beside it, builds a game bomb
/// from these values. The game also puts one on each of its own bombs it hands to a mod.
/// </summary>
public class KMBomb : MonoBehaviour
{
	/// <summary>
	/// The faces that hold modules, front first.
	/// </summary>
	public List<KMBombFace> Faces = new List<KMBombFace>();

	/// <summary>
	/// Areas on the sides where edgework widgets are placed.
	/// </summary>
	public List<GameObject> WidgetAreas = new List<GameObject>();

	/// <summary>
	/// The part of the casing that is drawn and turned when the bomb is held.
	/// </summary>
	public Transform visualTransform;

	/// <summary>
	/// True for a casing the player picks up and turns over; it then needs a front and a rear face.
	/// </summary>
	public bool IsHoldable = true;

	public float Scale = 1f;
}
