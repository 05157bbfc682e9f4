/*
 * Plays the freeplay defused result page. It fills in the time left from the current game record,
 * waits for the stamp, then types the title and the time, each wait being TypeText's duration plus
 * any pause. ImmediatelyShow completes both at once.
 */
using System;
using System.Collections;
using Assets.Scripts.Records;
using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// Result page for a defused freeplay bomb: after the stamp it types the time that was left.
/// </summary>
public class ResultFreeplayDefusedPage : ResultFreeplayPage
{
	public TypewrittenText RemainingTimeTitle;
	public float AfterRemainingTimeTitlePause;

	public TypewrittenText RemainingTime;

	protected override IEnumerator DisplayCoroutine()
	{
		GameRecord record = RecordManager.Instance.GetCurrentRecord();
		// Filled before the stamp so the text is ready to type.
		this.RemainingTime.FullText = Util.GetResultsFormattedTimeRemaining(TimeSpan.FromSeconds(record.TimeRemaining));

		yield return StampPage();

		float delay = this.RemainingTimeTitle.TypeText();
		yield return new WaitForSeconds(delay + this.AfterRemainingTimeTitlePause);

		delay = this.RemainingTime.TypeText();
		yield return new WaitForSeconds(delay);

		this.displayRoutine = null;
		this.OnDisplayRoutineComplete();
	}

	protected override void ImmediatelyShow()
	{
		base.ImmediatelyShow();
		this.RemainingTimeTitle.ImmediatelyShowText();
		this.RemainingTime.ImmediatelyShowText();
	}
}
