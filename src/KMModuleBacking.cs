using UnityEngine;

/// <summary>
/// Mod kit: the two backings shown behind a module place of a mod bomb, for normal and deep modules.
/// </summary>
public class KMModuleBacking : MonoBehaviour
{
	public GameObject BackingNormal;

	public GameObject BackingDeep;
}
