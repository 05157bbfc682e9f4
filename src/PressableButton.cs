/*
 * Drives a coloured push button: SetColor picks the text colour and shows one top mesh for that
 * colour, SetTerm localizes the label, and press and release play animation and sound and call
 * OnHold and OnRelease on the IParent that owns the button. The Animator is looked up again in
 * Start, replacing any assigned value.
 */
using System.Collections.Generic;

using DarkTonic.MasterAudio;

public class PressableButton : InteractiveObject
{
	public TMPro.TextMeshPro text;
	public IParent parentComponent;
	public UnityEngine.Animator Animator;
	public UnityEngine.GameObject Button_Top_Red;
	public UnityEngine.GameObject Button_Top_Green;
	public UnityEngine.GameObject Button_Top_White;
	public UnityEngine.GameObject Button_Top_Blue;
	public UnityEngine.GameObject Button_Top_Yellow;
	public UnityEngine.Color LightTextColor = UnityEngine.Color.white;
	public UnityEngine.Color DarkTextColor = UnityEngine.Color.black;

	/// <summary>
	/// Only blue, white, red and yellow are mapped; looking up another colour in SetColor throws
	/// KeyNotFoundException before anything changes.
	/// </summary>
	protected Dictionary<BombGame.ButtonColor, UnityEngine.Color> textColorMap;

	private void Awake ()
	{
		textColorMap = new Dictionary<BombGame.ButtonColor, UnityEngine.Color>();
		textColorMap.Add(BombGame.ButtonColor.blue, LightTextColor);
		textColorMap.Add(BombGame.ButtonColor.white, DarkTextColor);
		textColorMap.Add(BombGame.ButtonColor.red, LightTextColor);
		textColorMap.Add(BombGame.ButtonColor.yellow, DarkTextColor);
	}

	private void Start()
	{
		Animator = GetComponentInChildren<UnityEngine.Animator> ();
	}

	public void SetColor(BombGame.ButtonColor buttonColor)
	{
		var color = textColorMap[buttonColor];
		text.color = color;

		// If we're writing in white, enable the component that dims the button's text while the lights are on to make it more readable
		if (color == LightTextColor)
		{
			text.GetComponent<HideOnLightsChange>().enabled = true;

		}
		else
		{
			text.GetComponent<HideOnLightsChange>().enabled = false;
		}

		// All tops are hidden first, so exactly one shows for each mapped colour.
		Button_Top_Red.SetActive(false);
		Button_Top_Green.SetActive(false);
		Button_Top_White.SetActive(false);
		Button_Top_Blue.SetActive(false);
		Button_Top_Yellow.SetActive(false);
		switch (buttonColor)
		{
			case BombGame.ButtonColor.red:
				Button_Top_Red.SetActive(true);
				break;
			case BombGame.ButtonColor.white:
				Button_Top_White.SetActive(true);
				break;
			case BombGame.ButtonColor.blue:
				Button_Top_Blue.SetActive(true);
				break;
			case BombGame.ButtonColor.yellow:
				Button_Top_Yellow.SetActive(true);
				break;
			default:
				break;
		}
	}

	public void SetTerm(string term)
	{
		global::Localization.SetTerm(term, text.gameObject);
	}

	public override void Interact ()
	{
		base.Interact();

		if (Animator != null)
		{
			Animator.SetTrigger("WasPressed");
			Animator.SetBool("Pressed", true);
		}

		MasterAudio.PlaySound3DFollowTransformAndForget("bb-press-in", transform);

		parentComponent.OnHold();
	}

	public override void InteractEnded ()
	{
		// Release effects run only while a press is in progress, and before the base handler.
		if (this.isInteracting)
		{
			parentComponent.OnRelease();

			if (Animator != null)
			{
				Animator.SetBool("Pressed", false);
			}

			MasterAudio.PlaySound3DFollowTransformAndForget("bb-press-release", transform);
		}

		base.InteractEnded();
	}

	public interface IParent
	{
		void OnHold();
		void OnRelease();
	}
}
