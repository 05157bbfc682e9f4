using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// For each number of wires, a list of rules naming the wire to cut; the last rule of a list
    /// has no conditions.
    /// </summary>
    public class WireRuleSet : AbstractRuleSet
    {
        public Dictionary<int, List<Rule>> RulesDictionary = new Dictionary<int, List<Rule>>();

        /// <summary>
        /// The index of the wire to cut, by the first rule that holds for the module's wires.
        /// </summary>
        public int GetSolutionIndex(WireSetComponent component)
        {
            int count = component.WireCount;
            foreach (Rule rule in RulesDictionary[count])
            {
                if (rule.IsSatisfied(component))
                {
                    return rule.GetSolutionIndex(count);
                }
            }
            return count - 1;
        }
    }
}
