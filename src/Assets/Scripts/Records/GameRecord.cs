using System;
using System.Xml.Serialization;
using Assets.Scripts.Settings;
using UnityEngine;

namespace Assets.Scripts.Records
{
	/// <summary>
	/// The record of one round: the mission, how it ended, its times and its strikes. Best records
	/// are saved to the records file, so every saved value is a public field.
	/// </summary>
	[Serializable]
	public class GameRecord
	{
		public string MissionID;

		public GameResultEnum Result;

		/// <summary>
		/// Bomb timer seconds elapsed when the round ended.
		/// </summary>
		public float TimeElapsed;

		/// <summary>
		/// Bomb timer seconds left when the round ended; 0 when the time ran out.
		/// </summary>
		public float TimeRemaining;

		/// <summary>
		/// Real seconds from the start of the round to its end.
		/// </summary>
		public float RealTimeElapsed;

		/// <summary>
		/// One slot per strike the bomb allows, filled in order; empty slots are null. A round that
		/// exploded due to strikes has every slot filled, the last one being the strike that set
		/// the bomb off.
		/// </summary>
		public StrikeSource[] Strikes = new StrikeSource[0];

		/// <summary>
		/// Settings of a freeplay or custom round; null for a mission.
		/// </summary>
		public FreeplaySettings FreeplaySettings;

		/// <summary>
		/// Whether this record's score has been accepted by the leaderboard.
		/// </summary>
		public bool SubmittedToLeaderboard;

		/// <summary>
		/// Leaderboard score: milliseconds left on the bomb timer, so a higher score is better.
		/// </summary>
		[XmlIgnore]
		public int LeaderboardScore
		{
			get { return Mathf.FloorToInt(TimeRemaining * 1000f); }
		}
	}
}
