using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// A random button to read for each display word, and a random order of its set for each label.
    /// </summary>
    public class WhosOnFirstRuleSetGenerator : AbstractRuleSetGenerator
    {
        public static readonly int NUM_BUTTONS = 6;

        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            WhosOnFirstRuleSet rules = new WhosOnFirstRuleSet();
            foreach (string displayTerm in WhosOnFirstRuleSet.DisplayTerms)
            {
                rules.ButtonToReadByDisplay.Add(displayTerm, rand.Next(0, NUM_BUTTONS));
            }
            foreach (List<string> termSet in WhosOnFirstRuleSet.KeypadTerms)
            {
                foreach (string label in termSet)
                {
                    List<string> order = new List<string>(termSet);
                    order.Shuffle(rand);
                    rules.LabelOrderByLabel.Add(label, order);
                }
            }
            return rules;
        }
    }
}
