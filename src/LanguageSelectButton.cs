/*
 * Holds the text label that LanguageScreen fills with a language's display name.
 */
using UnityEngine;

public class LanguageSelectButton : MonoBehaviour {

	public TMPro.TextMeshPro Label;
}
