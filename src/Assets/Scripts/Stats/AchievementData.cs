/*
 * Records when one achievement was unlocked; Stats keys these by achievement ID.
 */
using System;

namespace Assets.Scripts.Stats
{
    public class AchievementData
    {
        public DateTime TimeUnlocked;
    }
}
