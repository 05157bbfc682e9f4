/*
 * Builds a MemoryRuleSet with one rule per possible display digit, from 1 to NUM_BUTTONS, for each
 * stage. Each rule's query tests the displayed digit through an int "displaydigit" argument, the
 * same type the JSON argument reader produces. Its Solution is a random zero-based button position
 * from 0 to NUM_BUTTONS - 1.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// For every stage and every digit the display can show, a rule naming a random button
    /// position.
    /// </summary>
    public class MemoryRuleSetGenerator : AbstractRuleSetGenerator
    {
        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            MemoryRuleSet rules = new MemoryRuleSet();
            for (int stage = 0; stage < MemoryComponent.NUM_STAGES; stage++)
            {
                List<Rule> stageRules = new List<Rule>();
                for (int digit = 1; digit <= MemoryComponent.NUM_BUTTONS; digit++)
                {
                    Rule rule = new Rule();
                    rule.Queries.Add(new Query
                    {
                        Property = QueryableMemoryProperty.IsDisplayDigit,
                        Args = new Dictionary<string, object> { { "displaydigit", digit } }
                    });
                    // Positions are drawn independently, so several digits in one stage may name
                    // the same button.
                    rule.Solution = rand.Next(0, MemoryComponent.NUM_BUTTONS);
                    stageRules.Add(rule);
                }
                rules.RulesDictionary.Add(stage, stageRules);
            }
            return rules;
        }
    }
}
