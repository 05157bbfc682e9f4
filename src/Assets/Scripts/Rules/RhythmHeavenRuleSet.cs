namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Rules of the rhythm module. Each part kind has a threshold and a "don't cut" number: once
    /// the player has acted on a kind as often as its threshold, the action that brings the total
    /// count of actions to that kind's don't-cut number must be left out.
    /// </summary>
    public class RhythmHeavenRuleSet : AbstractRuleSet
    {
        public int WireThreshold;
        public int WireDontCutNumber;
        public int FuseThreshold;
        public int FuseDontCutNumber;
        public int SwitchThreshold;
        public int SwitchDontCutNumber;
        public int KnobThreshold;
        public int KnobDontCutNumber;

        /// <summary>
        /// Whether the action just counted was allowed, given the counts including it.
        /// </summary>
        public bool ShouldInteract(int totalCount, int wireCount, int fuseCount, int switchCount, int knobCount)
        {
            return !IsForbidden(totalCount, wireCount, WireThreshold, WireDontCutNumber)
                && !IsForbidden(totalCount, fuseCount, FuseThreshold, FuseDontCutNumber)
                && !IsForbidden(totalCount, switchCount, SwitchThreshold, SwitchDontCutNumber)
                && !IsForbidden(totalCount, knobCount, KnobThreshold, KnobDontCutNumber);
        }

        protected static bool IsForbidden(int totalCount, int count, int threshold, int dontCutNumber)
        {
            return count >= threshold && totalCount >= dontCutNumber;
        }
    }
}
