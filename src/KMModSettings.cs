using System.IO;
using UnityEngine;

/// <summary>
/// Mod kit: gives a mod the text of its settings file. The game points SettingsPath at the player's
/// copy (made from the mod's modSettings.json on first load) and reads it.
/// </summary>
public class KMModSettings : MonoBehaviour
{
	public string SettingsPath;

	/// <summary>
	/// The file's text; empty when the mod has no settings file.
	/// </summary>
	public string Settings = string.Empty;

	/// <summary>
	/// Reads the settings file again, e.g. after the player edited it.
	/// </summary>
	public void RefreshSettings()
	{
		if (!string.IsNullOrEmpty(SettingsPath) && File.Exists(SettingsPath))
		{
			Settings = File.ReadAllText(SettingsPath);
		}
		else
		{
			Settings = string.Empty;
		}
	}
}
