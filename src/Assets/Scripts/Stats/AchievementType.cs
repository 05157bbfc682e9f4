namespace Assets.Scripts.Stats
{
    /// <summary>
    /// How an achievement is unlocked.
    /// </summary>
    public enum AchievementType
    {
        /// <summary>Unlocked directly, once, through StatsManager.RecordAchievementUnlock.</summary>
        OneTime,
        /// <summary>Unlocked when its stat reaches the achievement's StatUnlockValue.</summary>
        StatProgress
    }
}
