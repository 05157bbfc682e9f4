using System;
using System.Collections.Generic;
using Assets.Scripts.Missions;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;
using Assets.Scripts.Stats;
using Assets.Scripts.Tournaments;
using log4net;
using UnityEngine;

namespace Assets.Scripts.Records
{
	/// <summary>
	/// Keeps the record of the round being played and the best record of each mission. The best
	/// records are loaded from and saved to the records file in the persistent data folder.
	/// </summary>
	public class RecordManager
	{
		protected static ILog logger = LogManager.GetLogger(typeof(RecordManager));

		/// <summary>The singleton instance.</summary>
		protected static RecordManager instance;

		/// <summary>The filename of the records file.</summary>
		public readonly string RECORDS_FILENAME = "records.xml";

		/// <summary>
		/// The progress stat of each section of the missions' table of contents, by index: the count of
		/// the section's missions beaten. The first section (the tutorials and the first mission) has none.
		/// </summary>
		protected static readonly string[] SectionProgressStats = { null, StatsIDs.STAT_THE_BASICS, StatsIDs.STAT_MODERATE, StatsIDs.STAT_NEEDY, StatsIDs.STAT_CHALLENGING, StatsIDs.STAT_EXTREME, StatsIDs.STAT_EXOTIC };

		/// <summary>
		/// When set, finished rounds no longer replace best records (automated tests set it, so
		/// their rounds leave the player's records alone).
		/// </summary>
		public bool DisableBestRecords;

		/// <summary>Whether the records have been loaded.</summary>
		protected bool initialized;

		/// <summary>Whether the best records changed since they were last written.</summary>
		protected bool saveRequired;

		/// <summary>Best record of each mission, by mission ID.</summary>
		protected Dictionary<string, GameRecord> bestRecords = new Dictionary<string, GameRecord>();

		/// <summary>The record of the round being played or last played.</summary>
		protected GameRecord currentRecord;

		/// <summary>The bomb of the current round, read for the time left when the round ends.</summary>
		protected Bomb currentBomb;

		/// <summary>Bomb time limit of the current round, in seconds.</summary>
		protected float currentTimeLimit;

		/// <summary>Whether the current round's result has been set.</summary>
		protected bool resultSet;

		/// <summary>Whether the current round has been finalized.</summary>
		protected bool roundFinalized;

		protected RecordManager()
		{
		}

		/// <summary>
		/// Gets the singleton instance.
		/// </summary>
		public static RecordManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new RecordManager();
				}

				return instance;
			}
		}

		/// <summary>
		/// Gets whether the records have been loaded.
		/// </summary>
		public bool Initialized
		{
			get { return initialized; }
		}

		/// <summary>
		/// Loads the records, once. Initialized turns true when the load completes.
		/// </summary>
		public void Initialize()
		{
			if (!initialized)
			{
				LoadRecords(() =>
				{
					initialized = true;
					logger.InfoFormat("Records loaded: best records for {0} mission(s).", bestRecords.Count);
				});
			}
		}

		/// <summary>
		/// Starts the record of a new round. Freeplay settings are copied, so later changes by the
		/// caller do not reach the record.
		/// </summary>
		public void StartNewRound(Mission mission, Bomb bomb, FreeplaySettings freeplaySettings)
		{
			int numStrikes = Mathf.Max(0, (bomb != null) ? bomb.NumStrikesToLose : mission.GeneratorSetting.NumStrikes);
			currentRecord = new GameRecord
			{
				MissionID = mission.ID,
				FreeplaySettings = (freeplaySettings == null) ? null : (FreeplaySettings)freeplaySettings.Clone(),
				Strikes = new StrikeSource[numStrikes]
			};
			currentBomb = bomb;
			currentTimeLimit = mission.GeneratorSetting.TimeLimit;
			resultSet = false;
			roundFinalized = false;
			logger.InfoFormat("Started new round record for mission {0}.", mission.ID);
		}

		/// <summary>
		/// Records a strike of the current round in its first free slot. A strike beyond the slots is
		/// added at the end, so the last slot always holds the latest strike.
		/// </summary>
		public void RecordStrike(StrikeSource strikeSource)
		{
			if (currentRecord == null || roundFinalized)
			{
				logger.Warn("Trying to record a strike, but no round is being played.");
				return;
			}

			StrikeSource[] strikes = currentRecord.Strikes;
			int index = Array.IndexOf(strikes, null);
			if (index < 0)
			{
				Array.Resize(ref strikes, strikes.Length + 1);
				index = strikes.Length - 1;
				currentRecord.Strikes = strikes;
			}
			strikes[index] = strikeSource;
			logger.InfoFormat("Recorded strike {0} from {1} ({2}) at {3:F2}s.", index + 1, strikeSource.ComponentType, strikeSource.InteractionType, strikeSource.Time);
		}

		/// <summary>
		/// Sets how the current round ended and its times.
		/// </summary>
		/// <param name="result">How the round ended.</param>
		/// <param name="timeElapsed">Bomb timer seconds elapsed.</param>
		/// <param name="realTimeElapsed">Real seconds the round lasted.</param>
		public void SetResult(GameResultEnum result, float timeElapsed, float realTimeElapsed)
		{
			if (currentRecord == null || roundFinalized)
			{
				logger.Warn("Trying to set a round result, but no round is being played.");
				return;
			}

			float timeRemaining;
			if (result == GameResultEnum.ExplodedDueToTime)
			{
				timeRemaining = 0f;
			}
			else if (currentBomb != null)
			{
				timeRemaining = currentBomb.GetTimer().TimeRemaining;
			}
			else
			{
				timeRemaining = currentTimeLimit - timeElapsed;
			}

			currentRecord.Result = result;
			currentRecord.TimeElapsed = timeElapsed;
			currentRecord.RealTimeElapsed = realTimeElapsed;
			currentRecord.TimeRemaining = Mathf.Max(0f, timeRemaining);
			resultSet = true;
			logger.InfoFormat("Round result: {0}, time elapsed {1:F2}s, time remaining {2:F2}s, real time {3:F2}s.", result, timeElapsed, currentRecord.TimeRemaining, realTimeElapsed);
		}

		/// <summary>
		/// Ends the current round: a defused mission round that beats the mission's best record
		/// becomes the new best, the progress stat of the mission's section counts the section's
		/// missions beaten, and a tournament turn gets the round's result. The record stays the
		/// current record for the result pages. Saving happens on WriteRecordsSaveData.
		/// </summary>
		public void FinalizeRound()
		{
			if (currentRecord == null || roundFinalized)
			{
				logger.Warn("Trying to finalize a round, but no round is being played.");
				return;
			}

			roundFinalized = true;
			currentBomb = null;

			if (!resultSet)
			{
				// The bomb went off without reporting how: all strikes used means the strikes did it.
				bool allStrikesUsed = Array.IndexOf(currentRecord.Strikes, null) < 0 && currentRecord.Strikes.Length > 0;
				currentRecord.Result = allStrikesUsed ? GameResultEnum.ExplodedDueToStrikes : GameResultEnum.ExplodedDueToTime;
				logger.WarnFormat("Round finalized without a result; recording it as {0}.", currentRecord.Result);
			}

			if (currentRecord.Result == GameResultEnum.Defused && currentRecord.FreeplaySettings == null && !DisableBestRecords)
			{
				GameRecord best = GetBestRecordForMission(currentRecord.MissionID);
				if (best == null || currentRecord.TimeRemaining > best.TimeRemaining)
				{
					logger.InfoFormat("New best record for mission {0}: {1:F2}s remaining.", currentRecord.MissionID, currentRecord.TimeRemaining);
					bestRecords[currentRecord.MissionID] = currentRecord;
					saveRequired = true;
				}
			}

			int section = MissionManager.Instance.GetSectionIndexForMission(currentRecord.MissionID);
			if (currentRecord.Result == GameResultEnum.Defused && section > 0 && section < SectionProgressStats.Length)
			{
				int numComplete, totalNum;
				MissionManager.Instance.GetSectionCompleteness(section, out numComplete, out totalNum);
				StatsManager.Instance.ReplaceStatValue(SectionProgressStats[section], numComplete);
			}

			if (TournamentManager.Instance.IsRunningTournament())
			{
				TournamentManager.Instance.RecordGameResult(currentRecord);
			}
		}

		/// <summary>
		/// Gets the record of the round being played or last played; null before the first round.
		/// </summary>
		public GameRecord GetCurrentRecord()
		{
			return currentRecord;
		}

		/// <summary>
		/// Gets the best record of a mission; null if the mission has never been defused.
		/// </summary>
		public GameRecord GetBestRecordForMission(string missionID)
		{
			GameRecord record;
			if (missionID != null && bestRecords.TryGetValue(missionID, out record))
			{
				return record;
			}

			return null;
		}

		/// <summary>
		/// Marks a mission's best record as accepted by the leaderboard, when the score the
		/// leaderboard took is at least the record's.
		/// </summary>
		public void MarkSubmittedToLeaderboard(string missionID, int score)
		{
			GameRecord best = GetBestRecordForMission(missionID);
			if (best != null && !best.SubmittedToLeaderboard && best.LeaderboardScore <= score)
			{
				best.SubmittedToLeaderboard = true;
				saveRequired = true;
			}
		}

		/// <summary>
		/// Writes the best records, if any changed. Can be called at any time.
		/// </summary>
		public void WriteRecordsSaveData()
		{
			// Nothing is written before the load completed, so an unread file is never overwritten.
			if (initialized && saveRequired)
			{
				AbstractFileUtility.Instance.Save(RECORDS_FILENAME, new List<GameRecord>(bestRecords.Values), true, null);
				saveRequired = false;
			}
		}

		/// <summary>
		/// Loads the best records. A missing or unreadable file leaves no records.
		/// </summary>
		protected void LoadRecords(Action onComplete)
		{
			logger.Info("Loading records...");

			AbstractFileUtility.Instance.LoadFile<List<GameRecord>>(RECORDS_FILENAME, true, (records, success) =>
			{
				bestRecords.Clear();
				if (success && records != null)
				{
					foreach (GameRecord record in records)
					{
						if (record != null && !string.IsNullOrEmpty(record.MissionID))
						{
							if (record.Strikes == null)
							{
								record.Strikes = new StrikeSource[0];
							}
							bestRecords[record.MissionID] = record;
						}
					}
				}
				else
				{
					// Not an issue: no round has been won yet.
					logger.Info("No records found.");
				}

				if (onComplete != null)
				{
					onComplete();
				}
			});
		}
	}
}
