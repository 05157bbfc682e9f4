namespace Assets.Scripts.Leaderboards
{
	/// <summary>
	/// Information for a given leaderboard entry for a mission.
	/// </summary>
	public class LeaderboardEntry
	{
		public int Rank;
		public int Score;
		/// <summary>
		/// True for the local player's row; sorting and trimming centre the window on it.
		/// </summary>
		public bool IsMe;
		public string Name;
		/// <summary>
		/// The user ID may not be the same for different leaderboard system. Should be treated as opaque data.
		/// </summary>
		public string UserID;
	}
}
