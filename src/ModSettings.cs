using UnityEngine;

/// <summary>
/// The game's side of a mod's KMModSettings: it reads the player's copy of the mod's settings into
/// the proxy when it wakes, so each copy of a mod object starts with the file as it is now. Not the
/// list of disabled mods, which is Assets.Scripts.Settings.ModSettings.
/// </summary>
public class ModSettings : MonoBehaviour
{
	private void Awake()
	{
		KMModSettings proxy = GetComponent<KMModSettings>();
		if (proxy != null)
		{
			proxy.RefreshSettings();
		}
	}
}
