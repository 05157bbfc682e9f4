using UnityEngine;

/// <summary>
/// Mod kit: a mission made by a mod. When the mod loads, the game turns it into a mission named
/// "mod_&lt;ModID&gt;_&lt;ID&gt;".
/// </summary>
public class KMMission : ScriptableObject
{
	/// <summary>
	/// The mission's ID within its mod.
	/// </summary>
	public string ID;

	public string DisplayName;

	public string Description;

	public bool PacingEventsEnabled;

	public KMGeneratorSetting GeneratorSetting = new KMGeneratorSetting();
}
