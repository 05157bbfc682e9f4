using System;
using UnityEngine;

/// <summary>
/// Helper class to record the emissive colour of objects in a LightmapRoom.
/// </summary>
[Serializable]
public class LightmapColourNotes
{
	public string Name;
	public Color Color;
}
