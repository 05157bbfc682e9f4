/*
 * Serializable container for saved stat values and achievement unlock records, each keyed by
 * string ID; the constructor starts both dictionaries empty so new saves have no entries.
 */
using Assets.Scripts.Utility;
using System;

namespace Assets.Scripts.Stats
{
    [Serializable]
    public class Stats
    {
        public SerializableDictionary<string, StatData> StatsData;
        public SerializableDictionary<string, AchievementData> AchievementsData;

        public Stats()
        {
            StatsData = new SerializableDictionary<string, StatData>();
            AchievementsData = new SerializableDictionary<string, AchievementData>();
        }
    }
}
