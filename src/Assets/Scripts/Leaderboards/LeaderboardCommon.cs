/*
 * Shared leaderboard helpers: one sorts fetched entries into display order and cuts them to a
 * fixed-size window around the local player, and the other checks a score against the time limit
 * of the mission it was submitted for.
 */
using Assets.Scripts.Missions;
using System.Collections.Generic;

namespace Assets.Scripts.Leaderboards
{
	public class LeaderboardCommon
	{
		// these both need to be odd numbers to work correctly
		public static readonly int MAX_LEADERBOARD_ENTRIES_TO_SHOW = 9;
		/// <summary>
		/// Integer division gives -(9 / 2) = -4, so the window starts four ranks above the player.
		/// </summary>
		public static readonly int START_RANK_RELATIVE = -(MAX_LEADERBOARD_ENTRIES_TO_SHOW / 2);
		public static readonly int MAX_NAME_LENGTH = 16;

		public static void SortAndTrimEntries(List<LeaderboardEntry> entries)
		{
			entries.Sort(delegate (LeaderboardEntry a, LeaderboardEntry b)
			{
				// Entries sort by ascending rank, then by descending score, and on a full tie the
				// local player's entry comes first.
				int comparison = a.Rank.CompareTo(b.Rank);
				if (comparison == 0)
				{
					comparison = b.Score.CompareTo(a.Score);
					if (comparison == 0)
					{
						if (a.IsMe)
						{
							comparison = -1;
						}
						else if (b.IsMe)
						{
							comparison = 1;
						}
					}
				}
				return comparison;
			});

			if (entries.Count > MAX_LEADERBOARD_ENTRIES_TO_SHOW)
			{
				// If no entry is the player, indexOfMe stays 0 and the first nine are kept. If
				// several are, the last one wins.
				int indexOfMe = 0;
				for (int i = 0; i < entries.Count; i++)
				{
					if (entries[i].IsMe)
					{
						indexOfMe = i;
					}
				}

				// Examples with 20 entries: the player at index 12 gives min(8, 11) = 8, so eight
				// are dropped and the player sits at the centre. The player at 2 gives -2, so
				// nothing is dropped. The player at 18 gives min(14, 11) = 11, which leaves the
				// final nine.
				int extraIndex = System.Math.Min(indexOfMe - MAX_LEADERBOARD_ENTRIES_TO_SHOW / 2, entries.Count - MAX_LEADERBOARD_ENTRIES_TO_SHOW);
				if (extraIndex > 0)
				{
					entries.RemoveRange(0, extraIndex);
				}

				if (entries.Count > MAX_LEADERBOARD_ENTRIES_TO_SHOW)
				{
					entries.RemoveRange(MAX_LEADERBOARD_ENTRIES_TO_SHOW, entries.Count - MAX_LEADERBOARD_ENTRIES_TO_SHOW);
				}
			}
		}

		public static bool IsScoreValid(int score, string missionID)
		{
			return IsScoreValid((ulong)score, missionID);
		}

		public static bool IsScoreValid(ulong score, string missionID)
		{
			Mission mission = MissionManager.Instance.GetMission(missionID);
			// The cap is the mission time limit times 1000, rounded. A limit of 300 allows scores
			// up to 300000. An unknown mission id is always invalid.
			return mission != null && score <= (ulong)UnityEngine.Mathf.RoundToInt((mission.GeneratorSetting.TimeLimit * 1000.0f));
		}
	}
}
