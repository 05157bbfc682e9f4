/*
 * Defines the string IDs for stats and achievements and builds three static lookup tables from
 * them: achievement definitions, stat definitions with allowed ranges, and the link from a stat to
 * the achievement it can unlock. The tables are null until Initialize runs, and each call replaces
 * them with freshly built dictionaries. For each of the seven capped progress stats, MaxInt equals
 * the StatUnlockValue of its achievement, so reaching the cap is reaching the unlock.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Stats
{
    public class StatsIDs
    {
        /// <summary>
        /// Achievement IDs; they are the keys of AchievementInfo and the values of
        /// StatAchievementMapping.
        /// </summary>
        public static readonly string ACHIEVEMENT_ID_FIRST_BOMB = "firstbomb";
        public static readonly string ACHIEVEMENT_ID_ALL_THE_BASICS = "allthebasics";
        public static readonly string ACHIEVEMENT_ID_ALL_MODERATE = "allmoderate";
        public static readonly string ACHIEVEMENT_ID_ALL_NEEDY = "allneedy";
        public static readonly string ACHIEVEMENT_ID_ALL_CHALLENGING = "allchallenging";
        public static readonly string ACHIEVEMENT_ID_ALL_EXTREME = "allextreme";
        public static readonly string ACHIEVEMENT_ID_ALL_EXOTIC = "allexotic";
        public static readonly string ACHIEVEMENT_ID_DISARM_EACH_MODULE = "disarmeachmodule";
        public static readonly string ACHIEVEMENT_ID_100_MODULES_DISARMED = "100modulesdisarmed";
        public static readonly string ACHIEVEMENT_ID_100_DEFUSED = "100defused";

        /// <summary>
        /// Assigned only by Initialize; reading any of these three before it runs yields null.
        /// </summary>
        public static Dictionary<string, AchievementInfo> AchievementInfo { get; private set; }
        public static Dictionary<string, StatInfo> StatInfo { get; private set; }
        /// <summary>
        /// Keyed by stat name, valued by achievement ID; totalstrikes and totalbombsexploded have
        /// no entry, and firstbomb is not reachable through it because it has no stat.
        /// </summary>
        public static Dictionary<string, string> StatAchievementMapping { get; private set; }

        /// <summary>
        /// Stat names, the keys of StatInfo; the first seven are category progress counters with a
        /// fixed cap.
        /// </summary>
        public static readonly string STAT_THE_BASICS = "thebasicsprogress";
        public static readonly string STAT_MODERATE = "moderateprogress";
        public static readonly string STAT_NEEDY = "needyprogress";
        public static readonly string STAT_CHALLENGING = "challengingprogress";
        public static readonly string STAT_EXTREME = "extremeprogress";
        public static readonly string STAT_EXOTIC = "exoticprogress";
        public static readonly string STAT_MODULE_TYPE_PROGRESS = "moduletypeprogress";

        /// <summary>
        /// Running totals given no explicit range, so they keep the int.MinValue to int.MaxValue
        /// defaults from StatInfo.
        /// </summary>
        public static readonly string STAT_STRIKES = "totalstrikes";
        public static readonly string STAT_MODULES_DISARMED = "totalmodulesdisarmed";
        public static readonly string STAT_BOMBS_EXPLODED = "totalbombsexploded";
        public static readonly string STAT_BOMBS_DEFUSED = "totalbombsdefused";

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so each ID may appear once
        /// per table; a new achievement needs its entry here, a stat entry below, and a mapping
        /// line if a stat drives it.
        /// </summary>
        public static void Initialize()
        {
            //defines all achievements and their requirements
            Dictionary<string, AchievementInfo> achievements = new Dictionary<string, AchievementInfo>();
            // OneTime achievements carry no Stat or StatUnlockValue, which are left null and 0.
            achievements.Add(ACHIEVEMENT_ID_FIRST_BOMB, new AchievementInfo()
            {
                Type = AchievementType.OneTime
            });

            achievements.Add(ACHIEVEMENT_ID_ALL_THE_BASICS, new AchievementInfo()
            {
                Type = AchievementType.StatProgress,
                Stat = STAT_THE_BASICS,
                StatUnlockValue = 4
            });

            achievements.Add(ACHIEVEMENT_ID_ALL_MODERATE, new AchievementInfo()
            {
                Type = AchievementType.StatProgress,
                Stat = STAT_MODERATE,
                StatUnlockValue = 7
            });

            achievements.Add(ACHIEVEMENT_ID_ALL_NEEDY, new AchievementInfo()
            {
                Type = AchievementType.StatProgress,
                Stat = STAT_NEEDY,
                StatUnlockValue = 4
            });

            achievements.Add(ACHIEVEMENT_ID_ALL_CHALLENGING, new AchievementInfo()
            {
                Type = AchievementType.StatProgress,
                Stat = STAT_CHALLENGING,
                StatUnlockValue = 6
            });

            achievements.Add(ACHIEVEMENT_ID_ALL_EXTREME, new AchievementInfo()
            {
                Type = AchievementType.StatProgress,
                Stat = STAT_EXTREME,
                StatUnlockValue = 4
            });

            achievements.Add(ACHIEVEMENT_ID_ALL_EXOTIC, new AchievementInfo()
            {
                Type = AchievementType.StatProgress,
                Stat = STAT_EXOTIC,
                StatUnlockValue = 6
            });

            // Module-type progress unlocks at 11, the same value as the stat's MaxInt below.
            achievements.Add(ACHIEVEMENT_ID_DISARM_EACH_MODULE, new AchievementInfo()
            {
                Type = AchievementType.StatProgress,
                Stat = STAT_MODULE_TYPE_PROGRESS,
                StatUnlockValue = 11
            });

            // Unlocks at 100 on a stat with no upper bound, so the stat keeps counting past the
            // threshold.
            achievements.Add(ACHIEVEMENT_ID_100_MODULES_DISARMED, new AchievementInfo()
            {
                Type = AchievementType.StatProgress,
                Stat = STAT_MODULES_DISARMED,
                StatUnlockValue = 100
            });


            achievements.Add(ACHIEVEMENT_ID_100_DEFUSED, new AchievementInfo()
            {
                Type = AchievementType.StatProgress,
                Stat = STAT_BOMBS_DEFUSED,
                StatUnlockValue = 100
            });
            // Each table is built in a local and assigned whole, so readers see either the
            // previous table or the complete new one.
            AchievementInfo = achievements;

            Dictionary<string, StatInfo> stats = new Dictionary<string, StatInfo>();

            //defines all valid stats and their value ranges
            stats.Add(STAT_THE_BASICS, new StatInfo()
            {
                Type = StatType.IntValue,
                MinInt = 0,
                MaxInt = 4
            });

            stats.Add(STAT_MODERATE, new StatInfo()
            {
                Type = StatType.IntValue,
                MinInt = 0,
                MaxInt = 7
            });

            stats.Add(STAT_NEEDY, new StatInfo()
            {
                Type = StatType.IntValue,
                MinInt = 0,
                MaxInt = 4
            });

            stats.Add(STAT_CHALLENGING, new StatInfo()
            {
                Type = StatType.IntValue,
                MinInt = 0,
                MaxInt = 6
            });

            stats.Add(STAT_EXTREME, new StatInfo()
            {
                Type = StatType.IntValue,
                MinInt = 0,
                MaxInt = 4
            });

            stats.Add(STAT_EXOTIC, new StatInfo()
            {
                Type = StatType.IntValue,
                MinInt = 0,
                MaxInt = 6
            });

            stats.Add(STAT_MODULE_TYPE_PROGRESS, new StatInfo()
            {
                Type = StatType.IntValue,
                MinInt = 0,
                MaxInt = 11
            });

            // Strikes and bombs exploded are tracked but tied to no achievement.
            stats.Add(STAT_STRIKES, new StatInfo()
            {
                Type = StatType.IntValue
            });

            stats.Add(STAT_MODULES_DISARMED, new StatInfo()
            {
                Type = StatType.IntValue
            });

            stats.Add(STAT_BOMBS_EXPLODED, new StatInfo()
            {
                Type = StatType.IntValue
            });

            stats.Add(STAT_BOMBS_DEFUSED, new StatInfo()
            {
                Type = StatType.IntValue
            });
            StatInfo = stats;

            Dictionary<string, string> statAchievementMapping = new Dictionary<string, string>();
            //maps each stat to the achievement it unlocks
            statAchievementMapping.Add(STAT_THE_BASICS, ACHIEVEMENT_ID_ALL_THE_BASICS);
            statAchievementMapping.Add(STAT_MODERATE, ACHIEVEMENT_ID_ALL_MODERATE);
            statAchievementMapping.Add(STAT_NEEDY, ACHIEVEMENT_ID_ALL_NEEDY);
            statAchievementMapping.Add(STAT_CHALLENGING, ACHIEVEMENT_ID_ALL_CHALLENGING);
            statAchievementMapping.Add(STAT_EXTREME, ACHIEVEMENT_ID_ALL_EXTREME);
            statAchievementMapping.Add(STAT_EXOTIC, ACHIEVEMENT_ID_ALL_EXOTIC);
            statAchievementMapping.Add(STAT_MODULE_TYPE_PROGRESS, ACHIEVEMENT_ID_DISARM_EACH_MODULE);
            statAchievementMapping.Add(STAT_MODULES_DISARMED, ACHIEVEMENT_ID_100_MODULES_DISARMED);
            statAchievementMapping.Add(STAT_BOMBS_DEFUSED, ACHIEVEMENT_ID_100_DEFUSED);
            StatAchievementMapping = statAchievementMapping;
        }
    }
}
