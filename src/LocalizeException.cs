using UnityEngine;

/// <summary>
/// Marks error messages as localized.
/// </summary>
public class LocalizeException : MonoBehaviour
{
}
