using System.Collections.Generic;

namespace Assets.Scripts.Leaderboards
{
	/// <summary>
	/// Collects information to make a request to get a leaderboard from a leaderboard system. Should be sent via the LeaderboardMediator.
	/// </summary>
	public class LeaderboardListRequest : LeaderboardRequest
	{
		public LeaderboardListRequest(object caller, string missionID, bool friendsOnly, bool userInteraction) :
			this(caller, missionID, friendsOnly, false, 0, userInteraction)
		{
		}

		/// <summary>
		/// Choosing this overload marks the request as also submitting newScore.
		/// </summary>
		public LeaderboardListRequest(object caller, string missionID, bool friendsOnly, int newScore, bool userInteraction) :
			this(caller, missionID, friendsOnly, true, newScore, userInteraction)
		{
		}

		/// <summary>
		/// The other overloads pass 0 as the score when none is submitted, so NewScore is
		/// meaningful only when SubmitScore is true.
		/// </summary>
		protected LeaderboardListRequest(object caller, string missionID, bool friendsOnly, bool registerScore, int newScore, bool userInteraction)
		{
			Caller = caller;
			MissionID = missionID;
			FriendsOnly = friendsOnly;
			SubmitScore = registerScore;
			NewScore = newScore;
			UserInteraction = userInteraction;
			ResponseIgnored = false;
		}

		/// <summary>
		/// Event to be raised when the list of entries is retrieved.
		/// </summary>
		public event OnRecievedLeaderboardEvent OnRecievedLeaderboard;

		/// <summary>
		/// Event to be raised when the leaderboard list request fails.
		/// </summary>
		public event OnLeaderboardErrorEvent OnLeaderboardError;

		/// <summary>
		/// Should this request be only for friends?
		/// </summary>
		public bool FriendsOnly { get; protected set; }
		/// <summary>
		/// Does this request include a new score that should also be submitted?
		/// </summary>
		public bool SubmitScore { get; protected set; }
		/// <summary>
		/// Score to submit (if any has to be submitted).
		/// </summary>
		public int NewScore { get; protected set; }

		/// <summary>
		/// Called when a list of leaderboard entries has been recieved.
		/// </summary>
		/// <param name="entries"></param>
		/// <param name="totalNumberOnServer"></param>
		public virtual void RecievedLeaderboard(List<LeaderboardEntry> entries, int totalNumberOnServer)
		{
			// Ignored requests still complete through the mediator but notify no listeners.
			if (!ResponseIgnored)
				if (OnRecievedLeaderboard != null)
					OnRecievedLeaderboard(entries, totalNumberOnServer);
		}

		/// <summary>
		/// Called when an error has occurred during the leaderboard request for retrieving a list.
		/// </summary>
		/// <param name="locTerm">Loc term for the error message.</param>
		public virtual void LeaderboardError(string locTerm)
		{
			// locTerm is a localisation key such as the LEADERBOARD_ERROR constants in
			// LeaderboardRequest.
			if (!ResponseIgnored)
				if (OnLeaderboardError != null)
					OnLeaderboardError(locTerm);
		}

		public delegate void OnRecievedLeaderboardEvent(List<LeaderboardEntry> entries, int totalNumberOnServer);
		public delegate void OnLeaderboardErrorEvent(string locTerm);
	} // class: LeaderboardListRequest
} // namespace
