using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using Assets.Scripts.Platform;
using log4net;

namespace Assets.Scripts.Stats
{
	public class StatsManager {

		protected readonly string STATS_FILENAME = "stats.xml";

		#region Properties

		public bool Initialized
		{
			get { return initialized; }
		}

		public static StatsManager Instance
		{
			get {
				if(instance == null)
				{
					instance = new StatsManager();
				}
				return instance;
			}
		}

		#endregion

		#region Delegates and Events

		public delegate void StatChangedEvent(string id, StatData statData);
		public StatChangedEvent OnStatChanged;

		public delegate void AchievementUnlockedEvent(string id, bool firstUnlock);
		public AchievementUnlockedEvent OnAchievementUnlocked;

		public Action OnSyncWithServers;

		public Action OnDisplayAchievements;

		#endregion

		#region Public Variables

		public bool DisableStatChanges;

		#endregion

		#region Protected Variables

		protected static ILog logger = LogManager.GetLogger(typeof(StatsManager));

		protected bool initialized;
		protected bool saveRequired;

		protected Stats stats;

		#endregion

		#region Private Variables

		protected static StatsManager instance;

		#endregion

		#region Accessors

		public bool GetAchievementUnlocked(string id)
		{
			return stats.AchievementsData.ContainsKey(id);
		}

		public int GetStatIntValue(string id)
		{
			if (stats.StatsData.ContainsKey(id))
			{
				return stats.StatsData[id].IntValue;
			}
			else
			{
				return 0;
			}
		}

		#endregion

		#region Public Methods

		public void Initialize()
		{
			if(!initialized)
			{
				LoadStats(STATS_FILENAME, () =>
				{
					initialized = true;
					PrintStatsSummary();
				});
			}
		}

		protected void PrintStatsSummary()
		{
			logger.Info("Recorded Stats:");
			foreach (KeyValuePair<string, StatData> stat in stats.StatsData)
			{
				logger.InfoFormat("{0}: IntValue: {1}", stat.Key, stat.Value.IntValue);
			}
			logger.Info("Recorded Achievements:");
			foreach (KeyValuePair<string, AchievementData> achievement in stats.AchievementsData)
			{
				logger.InfoFormat("{0}: unlocked at {1}", achievement.Key, achievement.Value.TimeUnlocked);
			}
		}

		public void RecordStatChange(string statsID, int delta)
		{
#if !UNITY_IPHONE

			if (DisableStatChanges)
			{
				return;
			}

			int currentState = 0;
			if (stats.StatsData.ContainsKey(statsID))
			{
				currentState = stats.StatsData[statsID].IntValue;
			}
			int newState = currentState + delta;

			ReplaceStatValue(statsID, newState);

#else

			logger.Error("Stats are not compatable with older IOS Devices at the moment");

#endif
		}

		public void ReplaceStatValue(string statsID, int newValue)
		{
#if !UNITY_IPHONE
			if (DisableStatChanges)
			{
				return;
			}

			// If we didn't already have a value for this stat, create an entry for it automatically.
			if (!stats.StatsData.ContainsKey(statsID))
			{
				stats.StatsData[statsID] = new StatData();
			}

			int currentState = stats.StatsData[statsID].IntValue;

			// Clamp our value to our preset from StatInfo
			StatInfo info = StatsIDs.StatInfo[statsID];
			if (newValue > info.MaxInt)
			{
				newValue = info.MaxInt;
			}
			else if (newValue < info.MinInt)
			{
				newValue = info.MinInt;
			}

			// Record our new value
			stats.StatsData[statsID].IntValue = newValue;
			saveRequired = true;

			// Call OnStatChanged, if we have one
			if (OnStatChanged != null)
			{
				OnStatChanged(statsID, stats.StatsData[statsID]);
			}

			logger.InfoFormat("Stat '{0}' changed from {1} to {2}", statsID, currentState, newValue);

			// Process our Achievements that unlock for stat progress
			foreach (KeyValuePair<string, AchievementInfo> kvp in StatsIDs.AchievementInfo)
			{
				AchievementInfo achInfo = kvp.Value;
				if (achInfo.Type == AchievementType.StatProgress && achInfo.Stat == statsID && newValue >= achInfo.StatUnlockValue)
				{
					bool firstUnlock = currentState < achInfo.StatUnlockValue;
					if (OnAchievementUnlocked != null)
					{
						OnAchievementUnlocked(kvp.Key, firstUnlock);
					}
					logger.InfoFormat("Achievement '{0}' unlocked! ({1})", kvp.Key, firstUnlock ? "first unlock" : "NOT first unlock");
				}
			}

#else

			logger.Error("Stats are not compatable with older IOS Devices at the moment");

#endif
		}

		public void RecordAchievementUnlock(string achievementID)
		{
			if (DisableStatChanges)
			{
				return;
			}

			if (StatsIDs.AchievementInfo[achievementID].Type != AchievementType.OneTime)
			{
				logger.ErrorFormat("Attempting to unlock achievement that is not AchievementType.OneTime. ID: {0}\nThis achievement type should likely be tracked by stats changes instead.", achievementID);
				return;
			}

			bool firstUnlock = !stats.AchievementsData.ContainsKey(achievementID);

			if (firstUnlock)
			{
				stats.AchievementsData[achievementID] = new AchievementData
				{
					TimeUnlocked = DateTime.Now
				};

				saveRequired = true;
			}

			if (OnAchievementUnlocked != null)
			{
				OnAchievementUnlocked(achievementID, firstUnlock);
			}

			logger.InfoFormat("Achievement '{0}' unlocked! ({1})", achievementID, firstUnlock ? "first unlock" : "NOT first unlock");
		}

		public void WriteStatsSaveData()
		{
			if (OnSyncWithServers != null)
			{
				OnSyncWithServers();
			}

			if (saveRequired)
			{
				string xmlInBase64;

				using (MemoryStream stream = new MemoryStream())
				{
					XmlTextWriter xmlWriter = new XmlTextWriter(stream, System.Text.Encoding.UTF8);

					XmlSerializer serializer = new XmlSerializer(typeof(Stats));
					serializer.Serialize(xmlWriter, stats);

					xmlInBase64 = Convert.ToBase64String(stream.ToArray());
				}

				AbstractFileUtility.Instance.Save(STATS_FILENAME, xmlInBase64, true);
				saveRequired = false;
			}
		}

		public void DisplayNewAchievements()
		{
			if (OnDisplayAchievements != null)
			{
				OnDisplayAchievements();
			}
		}        

		public StatData GetDataForID(string id)
		{
			if (!stats.StatsData.ContainsKey(id))
			{
				return null;
			}
			else
			{
				return stats.StatsData[id];
			}
		}

		#endregion

		#region Protected Methods

		protected void LoadStats(string filename, Action onComplete)
		{
			logger.InfoFormat("Loading stats from {0}...", filename);
			AbstractFileUtility.Instance.LoadFile(filename, true, delegate(string xmlInBase64, bool success)
			{
				if (success)
				{
					try
					{
						byte[] xmlData = Convert.FromBase64String(xmlInBase64);

						using (MemoryStream stream = new MemoryStream(xmlData))
						{
							XmlTextReader xmlReader = new XmlTextReader(stream);
							xmlReader.XmlResolver = null;
							stats = new XmlSerializer(typeof(Stats)).Deserialize(xmlReader) as Stats;
						}
					}
					catch (Exception exception)
					{
						logger.WarnFormat("Failed to load stats because of {0}", exception);
						stats = new Stats();
					}
				}
				else
				{
					// No file yet, just use the default stat data
					logger.Info("No stats found.");
					stats = new Stats();
				}

				if (onComplete != null)
				{
					onComplete();
				}

			});
		}

		#endregion
	}
}
