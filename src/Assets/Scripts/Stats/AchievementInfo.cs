using System;

namespace Assets.Scripts.Stats
{
    /// <summary>
    /// Static definition of one achievement's unlock rule.
    /// </summary>
    public class AchievementInfo
    {
        public AchievementType Type;
        /// <summary>
        /// Progress is reached when this stat reaches StatUnlockValue.
        /// </summary>
        public string Stat; //Required for type StatProgress
        public int StatUnlockValue; //Required for type StatProgress
    }
}
