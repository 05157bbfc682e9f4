namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Thresholds of 2 to 4 and don't-cut numbers 1 to 3 above them. The module fills the gap with
    /// one less than the threshold of each other kind, which is always at least 3.
    /// </summary>
    public class RhythmHeavenRuleSetGenerator : AbstractRuleSetGenerator
    {
        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            RhythmHeavenRuleSet rules = new RhythmHeavenRuleSet();
            rules.WireThreshold = rand.Next(2, 5);
            rules.WireDontCutNumber = rules.WireThreshold + rand.Next(1, 4);
            rules.FuseThreshold = rand.Next(2, 5);
            rules.FuseDontCutNumber = rules.FuseThreshold + rand.Next(1, 4);
            rules.SwitchThreshold = rand.Next(2, 5);
            rules.SwitchDontCutNumber = rules.SwitchThreshold + rand.Next(1, 4);
            rules.KnobThreshold = rand.Next(2, 5);
            rules.KnobDontCutNumber = rules.KnobThreshold + rand.Next(1, 4);
            return rules;
        }
    }
}
