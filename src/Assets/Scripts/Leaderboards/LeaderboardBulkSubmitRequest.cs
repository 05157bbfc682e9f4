using System.Collections.Generic;

namespace Assets.Scripts.Leaderboards
{
	/// <summary>
	/// Collects information to make a request to submit several scores to the leaderboard. Should be sent via the LeaderboardMediator.
	/// </summary>
	public class LeaderboardBulkSubmitRequest : LeaderboardRequest
	{
		/// <summary>
		/// MissionID is null for a bulk request; the per-mission scores live in MissionIDsToScores
		/// instead.
		/// </summary>
		public LeaderboardBulkSubmitRequest(object caller, Dictionary<string, int> missionIDsToScores, bool userInteraction)
		{
			Caller = caller;
			MissionID = null;
			MissionIDsToScores = missionIDsToScores;
			UserInteraction = userInteraction;
			ResponseIgnored = false;
		}

		/// <summary>
		/// Event to be raised when the submit process completes.
		/// </summary>
		public event OnSubmitCompleteEvent OnSubmitComplete;

		/// <summary>
		/// Dictionary of mission ids to leaderboard scores.
		/// </summary>
		public Dictionary<string, int> MissionIDsToScores { get; protected set; }

		/// <summary>
		/// Called when the bulk leaderboard request successfully completes.
		/// </summary>
		public virtual void SubmitComplete(List<string> failedMissionSubmitions)
		{
			// Listeners are skipped once the request is ignored, so a caller that has gone away
			// gets no callback.
			if (!ResponseIgnored && OnSubmitComplete != null)
			{
				OnSubmitComplete(failedMissionSubmitions);
			}
		}

		/// <summary>
		/// The list holds the IDs the platform could not submit; it may be empty on full success.
		/// </summary>
		public delegate void OnSubmitCompleteEvent(List<string> failedMissionSubmitions);
	} // class: LeaderboardBulkSubmitRequest
} // namespace
