using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// For each wire count from WireSetComponent.MIN_WIRES to MAX_WIRES, a few rules on one colour
    /// each and an otherwise rule, each naming a random wire or the last one.
    /// </summary>
    public class WireRuleSetGenerator : AbstractRuleSetGenerator
    {
        public static readonly int RULES_PER_WIRE_COUNT = 3;

        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            WireRuleSet rules = new WireRuleSet();
            int numColors = System.Enum.GetValues(typeof(BombGame.WireColor)).Length;
            for (int count = WireSetComponent.MIN_WIRES; count <= WireSetComponent.MAX_WIRES; count++)
            {
                List<Rule> countRules = new List<Rule>();
                for (int i = 0; i < RULES_PER_WIRE_COUNT; i++)
                {
                    Rule rule = new Rule();
                    rule.Queries.Add(new Query
                    {
                        Property = QueryableWireProperty.All[rand.Next(0, QueryableWireProperty.All.Length)],
                        Args = new Dictionary<string, object> { { "color", (BombGame.WireColor)rand.Next(0, numColors) } }
                    });
                    rule.Solution = RandomPosition(count);
                    countRules.Add(rule);
                }
                countRules.Add(new Rule { Solution = RandomPosition(count) });
                rules.RulesDictionary.Add(count, countRules);
            }
            return rules;
        }

        /// <summary>
        /// One of the count positions, or -1 for the last wire.
        /// </summary>
        protected int RandomPosition(int count)
        {
            int position = rand.Next(0, count + 1);
            return position == count ? -1 : position;
        }
    }
}
