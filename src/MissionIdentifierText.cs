using UnityEngine;

/// <summary>
/// Names a mission in the binder. The name is a localization term; a term with no translation
/// (such as a name a mod gave without adding a term) is shown as it is.
/// </summary>
public class MissionIdentifierText : MonoBehaviour
{
	public string Term { get; protected set; }

	public void SetTerm(string term)
	{
		Term = term;
		Localization.SetTerm(term, gameObject);
		if (!string.IsNullOrEmpty(term) && !Localization.TermExists(term))
		{
			TMPro.TMP_Text text = GetComponent<TMPro.TMP_Text>();
			if (text != null)
			{
				text.text = term;
			}
		}
	}
}
