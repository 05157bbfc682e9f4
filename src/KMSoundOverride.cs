using UnityEngine;

/// <summary>
/// Mod kit: put on a mod object to replace one of the game's sounds with the mod's clip (and
/// optional extra variants, picked at random) while the mod is enabled.
/// </summary>
public class KMSoundOverride : MonoBehaviour
{
	public SoundEffect OverrideEffect;

	public AudioClip AudioClip;

	public AudioClip[] AdditionalVariants;

	/// <summary>
	/// The game sounds a mod may play or replace. ModSoundMap names the sound group of each.
	/// </summary>
	public enum SoundEffect
	{
		ButtonPress,
		ButtonRelease,
		BigButtonPress,
		BigButtonRelease,
		WireSnip,
		Strike,
		CorrectChime,
		NeedyActivated,
		NeedyWarning,
		SelectionTick,
		Switch,
		LightBuzz,
		LightBuzzShort,
		EmergencyAlarm,
		AlarmClockBeep,
		AlarmClockSnooze,
		CapacitorPop,
		WireSequenceMechanism,
		BriefcaseOpen,
		BriefcaseClose,
		TitleMenuPressed,
		MenuButtonPressed,
		DossierOptionPressed,
		PageTurn,
		Stamp,
		GameOverFanfare
	}
}
