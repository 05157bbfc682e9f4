/*
 * Plays the freeplay results page for an exploded bomb. The coroutine reads the current game
 * record and fills in the remaining time and the localized cause of explosion. It then reveals a
 * stamp with sound and haptic feedback and types four text fields one after another.
 * ImmediatelyShow jumps straight to the finished state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Input;
using Assets.Scripts.Utility;
using Assets.Scripts.Records;
using DarkTonic.MasterAudio;
using UnityEngine;
using Assets.Scripts.Missions;

public class ResultFreeplayExplodedPage : ResultFreeplayPage
{
	public TypewrittenText RemainingTimeTitle;
	public float AfterRemainingTimeTitlePause;

	public TypewrittenText RemainingTime;
	public float AfterRemainingTimePause;

	public TypewrittenText CauseOfExplosionTitle;
	public float AfterCauseOfExplosionTitlePause;

	public TypewrittenText CauseOfExplosion;

	protected override IEnumerator DisplayCoroutine()
	{
		GameRecord record = RecordManager.Instance.GetCurrentRecord();
		TimeSpan remainingTime = TimeSpan.FromSeconds(record.TimeRemaining);
		this.RemainingTime.FullText = Util.GetResultsFormattedTimeRemaining(remainingTime);

		// Only explosions from running out of time or from strikes set a cause term.
		string causeTerm = string.Empty;
		switch (record.Result)
		{
			case GameResultEnum.ExplodedDueToTime:
				causeTerm = "BombBinder/results_TimeRanOut";
				break;
			case GameResultEnum.ExplodedDueToStrikes:
				// The last recorded strike is taken as the cause. If it has no name term, an error
				// is logged and the component type's name is used as the term instead.
				ComponentTypeEnum type = record.Strikes[record.Strikes.Length - 1].ComponentType;
				string term = record.Strikes[record.Strikes.Length - 1].GetComponentNameTerm();
				if (term == null)
				{
					logger.ErrorFormat("Trying to write cause of explosion for {0} but there is no value for this key in the ModuleNameMapping.", type);
				}
				causeTerm = (term == null) ? type.ToString() : term;
				break;
		}
		Localization.SetTerm(causeTerm, this.CauseOfExplosion.gameObject);

		yield return new WaitForSeconds(this.InitialDelay);
		this.Stamp.SetActive(true);
		MasterAudio.PlaySound3DAtTransformAndForget("Stamp", this.Stamp.transform);
		KTInputManager.Instance.AddInteractionPunch(this.Stamp.transform.position, AbstractHapticUtil.HapticType.Stamp, 1f, 0.75f, 0.3f);

		yield return new WaitForSeconds(this.AfterStampPause);

		// Each wait is the typing duration returned by TypeText plus that field's pause, so the
		// next field starts typing only after the previous one has finished.
		var delay = this.RemainingTimeTitle.TypeText();
		yield return new WaitForSeconds((float)delay + this.AfterRemainingTimeTitlePause);

		delay = this.RemainingTime.TypeText();
		yield return new WaitForSeconds((float)delay + this.AfterRemainingTimePause);

		delay = this.CauseOfExplosionTitle.TypeText();
		yield return new WaitForSeconds((float)delay + this.AfterCauseOfExplosionTitlePause);

		delay = this.CauseOfExplosion.TypeText();
		yield return new WaitForSeconds((float)delay);

		// Clears the stored routine reference before signalling completion.
		this.displayRoutine = null;

		this.OnDisplayRoutineComplete();
	}

	/// <summary>
	/// Shows the stamp and all four fields at once, without sound, haptics or waits.
	/// </summary>
	protected override void ImmediatelyShow()
	{
		this.Stamp.SetActive(true);

		this.RemainingTimeTitle.ImmediatelyShowText();

		this.RemainingTime.ImmediatelyShowText();

		this.CauseOfExplosionTitle.ImmediatelyShowText();

		this.CauseOfExplosion.ImmediatelyShowText();
	}

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ResultFreeplayExplodedPage));

}
