/*
 * Describes a stat's value type and its allowed integer range, unbounded unless set.
 */
using System;

namespace Assets.Scripts.Stats
{
    public class StatInfo
    {
        public StatType Type;
        public int MinInt = int.MinValue;
        public int MaxInt = int.MaxValue;
    }
}
