namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Builds a rule set from a seed: the same seed always gives the same rules.
    /// </summary>
    public abstract class AbstractRuleSetGenerator
    {
        /// <summary>
        /// Seeded anew by each GenerateRuleSet call; subclasses draw every choice from it.
        /// </summary>
        protected System.Random rand;

        public AbstractRuleSet GenerateRuleSet(int seed)
        {
            rand = new System.Random(seed);
            return CreateRules(seed == RuleManager.DEFAULT_SEED);
        }

        /// <summary>
        /// useDefault is true for the default seed, whose rules are the standard ones.
        /// </summary>
        protected abstract AbstractRuleSet CreateRules(bool useDefault);
    }
}
