/*
 * Declares an empty MonoBehaviour with no fields or callbacks.
 */
using TMPro;
using UnityEngine;

public class TextMeshProScaler : MonoBehaviour
{
}
