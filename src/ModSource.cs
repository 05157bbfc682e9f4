using UnityEngine;

/// <summary>
/// Put on every root object loaded from a mod's bundles, so that anything spawned from it can tell
/// which mod it came from.
/// </summary>
public class ModSource : MonoBehaviour
{
	/// <summary>
	/// The ModID of the mod that loaded the object.
	/// </summary>
	public string ModName;
}
