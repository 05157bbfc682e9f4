using log4net;

namespace Assets.Scripts.Leaderboards
{
	/// <summary>
	/// Collects information to make a request to submit a score to a leaderboard system. Should be sent via the LeaderboardMediator.
	/// </summary>
	public class LeaderboardSubmitRequest : LeaderboardRequest
	{

		public LeaderboardSubmitRequest(object caller, string missionID, int newScore, bool userInteraction)
		{
			Caller = caller;
			MissionID = missionID;
			NewScore = newScore;
			UserInteraction = userInteraction;
			ResponseIgnored = false;
		}

		/// <summary>
		/// Event to be raised when the score is accepted by the system.
		/// </summary>
		public event OnSubmitCompleteEvent OnSubmitComplete;
		/// <summary>
		/// Event to be raised when the submit process fails.
		/// </summary>
		public event OnLeaderboardErrorEvent OnLeaderboardError;

		/// <summary>
		/// Score to submit.
		/// </summary>
		public int NewScore { get; protected set; }

		/// <summary>
		/// Called when the leaderboard request successfully completes.
		/// </summary>
		public virtual void SubmitComplete()
		{
			// The mediator must still be told of completion; this only skips the listeners.
			if (!ResponseIgnored)
				if (OnSubmitComplete != null)
					OnSubmitComplete();
		}

		/// <summary>
		/// Called when the leaderboard request fails.
		/// </summary>
		public virtual void LeaderboardError()
		{
			if (!ResponseIgnored)
				if (OnLeaderboardError != null)
					OnLeaderboardError();
		}

		public delegate void OnSubmitCompleteEvent();
		public delegate void OnLeaderboardErrorEvent();
	} // class: LeaderboardSubmitRequest
} // namespace
