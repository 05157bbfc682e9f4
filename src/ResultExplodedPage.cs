/*
 * Plays the exploded-mission result page. From the current game record it fills in the time left
 * and the cause, then after the stamp types four texts in turn, each wait being TypeText's
 * returned duration plus that text's pause. ImmediatelyShow completes them all at once, and
 * GetCauseTerm turns the record into the cause's localization term.
 */
using System;
using System.Collections;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Utility;
using UnityEngine;

/// <summary>
/// Result page for a mission that blew up: after the stamp it types the time that was left and the
/// cause, either the time running out or the module of the last strike.
/// </summary>
public class ResultExplodedPage : ResultMissionPage, IAdditionalPageSelectable
{
	public TypewrittenText RemainingTimeTitle;
	public float AfterRemainingTimeTitlePause;

	public TypewrittenText RemainingTime;
	public float AfterRemainingTimePause;

	public TypewrittenText CauseOfExplosionTitle;
	public float AfterCauseOfExplosionTitlePause;

	public TypewrittenText CauseOfExplosion;

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ResultExplodedPage));

	protected override IEnumerator DisplayCoroutine()
	{
		GameRecord record = RecordManager.Instance.GetCurrentRecord();
		this.RemainingTime.FullText = Util.GetResultsFormattedTimeRemaining(TimeSpan.FromSeconds(record.TimeRemaining));
		// The cause is set before the stamp, alongside the time, so both texts are ready when
		// typing starts.
		Localization.SetTerm(GetCauseTerm(record), this.CauseOfExplosion.gameObject);

		yield return StampPage();

		float delay = this.RemainingTimeTitle.TypeText();
		yield return new WaitForSeconds(delay + this.AfterRemainingTimeTitlePause);

		delay = this.RemainingTime.TypeText();
		yield return new WaitForSeconds(delay + this.AfterRemainingTimePause);

		delay = this.CauseOfExplosionTitle.TypeText();
		yield return new WaitForSeconds(delay + this.AfterCauseOfExplosionTitlePause);

		delay = this.CauseOfExplosion.TypeText();
		yield return new WaitForSeconds(delay);

		this.displayRoutine = null;
		this.OnDisplayRoutineComplete();
	}

	/// <summary>
	/// Empty for a result that is neither a timeout nor a strike-out.
	/// </summary>
	protected static string GetCauseTerm(GameRecord record)
	{
		switch (record.Result)
		{
			case GameResultEnum.ExplodedDueToTime:
				return "BombBinder/results_TimeRanOut";
			case GameResultEnum.ExplodedDueToStrikes:
				// The cause names the module of the last recorded strike; with no strikes recorded
				// it is left empty.
				if (record.Strikes == null || record.Strikes.Length == 0)
				{
					return string.Empty;
				}
				ComponentTypeEnum type = record.Strikes[record.Strikes.Length - 1].ComponentType;
				string term = record.Strikes[record.Strikes.Length - 1].GetComponentNameTerm();
				// When the module type has no name term, the enum's own name, such as Maze, is
				// used as the term instead and an error is logged.
				if (term == null)
				{
					logger.ErrorFormat("Trying to write cause of explosion for {0} but there is no value for this key in the ModuleNameMapping.", type);
					return type.ToString();
				}
				return term;
			default:
				return string.Empty;
		}
	}

	protected override void ImmediatelyShow()
	{
		base.ImmediatelyShow();
		this.RemainingTimeTitle.ImmediatelyShowText();
		this.RemainingTime.ImmediatelyShowText();
		this.CauseOfExplosionTitle.ImmediatelyShowText();
		this.CauseOfExplosion.ImmediatelyShowText();
	}

	public Selectable ParentSelectable()
	{
		return this.selectable;
	}

	public Selectable.OnCancelHandler OnCancel()
	{
		// This page offers no cancel handler.
		return null;
	}
}
