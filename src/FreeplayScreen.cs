/*
 * Shows on the device's screen a localized prompt for whichever control is highlighted and lights
 * the matching LED. Every assignment to CurrentState calls UpdateText, which turns all four LEDs
 * off and then lights at most one; the mods-only state has text but no LED. The start state lists
 * the player's accessibility vetoes by localized module name, or shows an empty term when there
 * are none.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Settings;
using UnityEngine;
using TMPro;

public class FreeplayScreen : MonoBehaviour
{
	protected State currentState;

	public TextMeshPro ScreenText;

	public LED TimeLED;
	public LED ModuleCountLED;
	public LED NeedyLED;
	public LED HardcoreLED;

	protected void Awake () 
	{
		// currentState starts as Start, so the screen opens on the veto list with all LEDs off.
		UpdateText();
	}

	protected void UpdateText()
	{
		TimeLED.SetState(false);
		ModuleCountLED.SetState(false);
		HardcoreLED.SetState(false);
		NeedyLED.SetState(false);

		// Player is examining a selectable so update the text to reflect it
		switch (currentState)
		{
			case State.Time:
				Localization.SetTerm("FreeplayDevice/screen_time", ScreenText.gameObject);
				TimeLED.SetState(true);
				break;
			case State.Modules:
				Localization.SetTerm("FreeplayDevice/screen_modules", ScreenText.gameObject);
				ModuleCountLED.SetState(true);
				break;
			case State.Needy:
				Localization.SetTerm("FreeplayDevice/screen_needy", ScreenText.gameObject);
				NeedyLED.SetState(true);
				break;
			case State.Hardcore:
				Localization.SetTerm("FreeplayDevice/screen_hardcore", ScreenText.gameObject);
				HardcoreLED.SetState(true);
				break;
			case State.ModsOnly:
				Localization.SetTerm("FreeplayDevice/screen_modsOnly", ScreenText.gameObject);
				break;
			case State.Start:
			default:
				//If the player hasn't highlighted any selectables show the default score state
				var vetosString = GetVetosString();
				if (string.IsNullOrEmpty(vetosString))
				{
					Localization.SetTerm("General/EMPTY", ScreenText.gameObject);
				}
				else
				{
					// The veto text is inserted as the VETOS parameter of this term.
					Localization.SetTerm("FreeplayDevice/screen_accessibilityVetos", ScreenText.gameObject);
					Localization.SetParameter("VETOS", GetVetosString(), ScreenText.gameObject);
				}

				break;
		}
	}

	protected string GetVetosString()
	{
		var vetos = PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto;
		var veto_string = string.Empty;
		// Empty slots are skipped and each name ends with a newline, so two vetoes A and B give
		// "A\nB\n".
		foreach (var veto in vetos)
		{
			if (veto != ComponentTypeEnum.Empty)
				veto_string += MissionUtil.GetLocalizedModuleName(veto) + "\n";
		}
		return veto_string;
	}

	public enum State
	{
		Start,
		Time,
		Modules,
		Needy,
		Hardcore,
		ModsOnly
	}

	public State CurrentState
	{
		get { return currentState; }
		// Every assignment redraws the screen, even when the value is unchanged.
		set { currentState = value; UpdateText(); }
	}
}
