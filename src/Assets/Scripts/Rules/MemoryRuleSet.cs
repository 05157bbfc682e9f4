using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// For each stage of the memory module, a list of rules naming the button position to press.
    /// </summary>
    public class MemoryRuleSet : AbstractRuleSet
    {
        public Dictionary<int, List<Rule>> RulesDictionary = new Dictionary<int, List<Rule>>();

        /// <summary>
        /// The position named by the first rule that holds for the component; 0 when none does.
        /// </summary>
        public int ExecuteRuleList(BombComponent component, List<Rule> rules)
        {
            foreach (Rule rule in rules)
            {
                if (rule.IsSatisfied(component))
                {
                    return rule.GetSolutionIndex(MemoryComponent.NUM_BUTTONS);
                }
            }
            return 0;
        }
    }
}
