using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Types the text of the TextMeshPro on this object one character at a time. The text to type is
/// whatever the text holds when TypeText is called (for example after Localization.SetTerm), or
/// FullText when that was set.
/// </summary>
[RequireComponent(typeof(TextMeshPro))]
public class TypewrittenText : MonoBehaviour
{
	/// <summary>
	/// Seconds between two typed characters.
	/// </summary>
	public float CharacterInterval = 0.03f;

	protected string fullText;
	protected string lastTypedText;
	protected Coroutine typeRoutine;

	protected TMP_Text TextComponent
	{
		get { return GetComponent<TMP_Text>(); }
	}

	/// <summary>
	/// The complete text; setting it shows it at once.
	/// </summary>
	public string FullText
	{
		get
		{
			return typeRoutine != null ? fullText : TextComponent.text;
		}
		set
		{
			Cancel();
			fullText = value;
			TextComponent.text = value;
		}
	}

	public bool IsTyping
	{
		get { return typeRoutine != null; }
	}

	/// <summary>
	/// Clears the text, then types it after delay seconds. Returns the seconds until the whole text
	/// shows.
	/// </summary>
	public float TypeText(float delay = 0f)
	{
		Cancel();
		fullText = TextComponent.text ?? string.Empty;
		float duration = delay + fullText.Length * CharacterInterval;

		if (!gameObject.activeInHierarchy)
		{
			return duration;
		}

		lastTypedText = string.Empty;
		TextComponent.text = lastTypedText;
		typeRoutine = StartCoroutine(TypeRoutine(delay));
		return duration;
	}

	/// <summary>
	/// Stops typing and shows the whole text.
	/// </summary>
	public void ImmediatelyShowText()
	{
		Cancel();
	}

	/// <summary>
	/// Stops typing; the whole text is put back so that a later TypeText types all of it. A text
	/// set meanwhile by someone else (a new term) is kept.
	/// </summary>
	public void Cancel()
	{
		if (typeRoutine != null)
		{
			StopCoroutine(typeRoutine);
			typeRoutine = null;
			if (TextComponent.text == lastTypedText)
			{
				TextComponent.text = fullText;
			}
		}
	}

	protected void OnDisable()
	{
		Cancel();
	}

	protected IEnumerator TypeRoutine(float delay)
	{
		float elapsed = -delay;
		int shown = 0;
		while (shown < fullText.Length)
		{
			yield return null;
			elapsed += Time.deltaTime;
			int count = CharacterInterval > 0f ? Mathf.Min(fullText.Length, Mathf.FloorToInt(elapsed / CharacterInterval)) : fullText.Length;
			if (count > shown)
			{
				shown = count;
				lastTypedText = fullText.Substring(0, shown);
				TextComponent.text = lastTypedText;
			}
		}
		typeRoutine = null;
	}
}
