/*
 * Maps each game sound effect a mod can name to the Master Audio group that plays it, as one
 * static table filled when the class is first used.
 */
using System.Collections.Generic;

/// <summary>
/// The Master Audio group that plays each game sound a mod can ask for or override.
/// </summary>
public static class ModSoundMap
{
	/// <summary>
	/// The names must match the audio groups exactly, because other code plays some of them
	/// directly, such as "strike" and "menubuttonpressed". An effect missing here has no entry, and
	/// the indexer then throws KeyNotFoundException. Repeating a key makes the initializer's Add
	/// throw, which fails the initialization of the whole type.
	/// </summary>
	public static readonly Dictionary<KMSoundOverride.SoundEffect, string> GroupNameMap = new Dictionary<KMSoundOverride.SoundEffect, string>
	{
		{ KMSoundOverride.SoundEffect.ButtonPress, "press-in" },
		{ KMSoundOverride.SoundEffect.ButtonRelease, "press-release" },
		{ KMSoundOverride.SoundEffect.BigButtonPress, "bb-press-in" },
		{ KMSoundOverride.SoundEffect.BigButtonRelease, "bb-press-release" },
		{ KMSoundOverride.SoundEffect.WireSnip, "snip" },
		{ KMSoundOverride.SoundEffect.Strike, "strike" },
		{ KMSoundOverride.SoundEffect.CorrectChime, "CorrectDigitalChime" },
		{ KMSoundOverride.SoundEffect.NeedyActivated, "needy_activated" },
		{ KMSoundOverride.SoundEffect.NeedyWarning, "needy_warning" },
		{ KMSoundOverride.SoundEffect.SelectionTick, "selectiontick" },
		{ KMSoundOverride.SoundEffect.Switch, "switch" },
		{ KMSoundOverride.SoundEffect.LightBuzz, "light_buzz" },
		{ KMSoundOverride.SoundEffect.LightBuzzShort, "light_buzz_short" },
		{ KMSoundOverride.SoundEffect.EmergencyAlarm, "emergencyalarm" },
		{ KMSoundOverride.SoundEffect.AlarmClockBeep, "alarm_clock_beep" },
		{ KMSoundOverride.SoundEffect.AlarmClockSnooze, "alarm_clock_snooze" },
		{ KMSoundOverride.SoundEffect.CapacitorPop, "capacitorpop" },
		{ KMSoundOverride.SoundEffect.WireSequenceMechanism, "wiresequence" },
		{ KMSoundOverride.SoundEffect.BriefcaseOpen, "briefcase_latch_open" },
		{ KMSoundOverride.SoundEffect.BriefcaseClose, "briefcase_latch_close" },
		{ KMSoundOverride.SoundEffect.TitleMenuPressed, "titlemenupressed" },
		{ KMSoundOverride.SoundEffect.MenuButtonPressed, "menubuttonpressed" },
		{ KMSoundOverride.SoundEffect.DossierOptionPressed, "dossieroptionpressed" },
		{ KMSoundOverride.SoundEffect.PageTurn, "pageturnbinder" },
		{ KMSoundOverride.SoundEffect.Stamp, "Stamp" },
		{ KMSoundOverride.SoundEffect.GameOverFanfare, "GameOver_Fanfare" }
	};
}
