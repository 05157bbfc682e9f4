using UnityEngine;

/// <summary>
/// Mod kit: marks a mod object as a service, which the game keeps in the scene (not on a bomb) for
/// as long as the mod is enabled.
/// </summary>
public class KMService : MonoBehaviour
{
}
