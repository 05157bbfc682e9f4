using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mod kit: names the game shader to use for each material slot of the renderer beside it, for when
/// the mod's own shaders were built for another engine version.
/// </summary>
public class KMMaterialInfo : MonoBehaviour
{
	/// <summary>
	/// One shader name per material slot, in slot order.
	/// </summary>
	public List<string> ShaderNames = new List<string>();
}
