using log4net;

namespace Assets.Scripts.Leaderboards
{
	/// <summary>
	/// Base class for leaderboard requests.
	/// </summary>
	public class LeaderboardRequest
	{
		protected static log4net.ILog logger = LogManager.GetLogger(typeof(LeaderboardRequest));

		public LeaderboardRequest()
		{

		}

		// Locs
		public static readonly string LEADERBOARD_ERROR_LOAD = "BombBinder/leaderboard_error_load";
		/// <summary>
		/// Localisation keys passed to LeaderboardError callbacks to pick the message shown.
		/// </summary>
		public static readonly string LEADERBOARD_ERROR_LOAD_NO_INTERNET = "BombBinder/leaderboard_error_load_no_internet";
		public static readonly string LEADERBOARD_ERROR_SUBMIT = "BombBinder/leaderboard_error_submit";
		public static readonly string LEADERBOARD_ERROR_SUBMIT_NO_INTERNET = "BombBinder/leaderboard_error_submit_no_internet";
		public static readonly string LEADERBOARD_ERROR_NO_SCORE = "BombBinder/leaderboard_error_no_score";

		/// <summary>
		/// Object that is requesting this leaderboard information.
		/// </summary>
		public object Caller { get; protected set; }
		/// <summary>
		/// What mission does the request apply to?
		/// </summary>
		public string MissionID { get; protected set; }
		/// <summary>
		/// Should we show a loading indicator?
		/// </summary>
		public bool UserInteraction { get; protected set; }
		/// <summary>
		/// Should the response be ignored?
		/// </summary>
		public bool ResponseIgnored { get; protected set; }

		/// <summary>
		/// Ignores the response for this request.
		/// </summary>
		public virtual void IgnoreResponse()
		{
			logger.InfoFormat("Ignoring response for leaderboard request with missionID {0}", MissionID);
			// One-way: nothing shown clears this flag, so an ignored request stays muted.
			ResponseIgnored = true;
		}
	} // class: LeaderboardRequest
} // namespace
