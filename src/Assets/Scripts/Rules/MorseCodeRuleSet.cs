using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Pairs frequencies with word terms. ValidFrequencies lists them from lowest to highest, the
    /// order of the module's dial.
    /// </summary>
    public class MorseCodeRuleSet : AbstractRuleSet
    {
        public Dictionary<int, string> WordTermsByFrequency;

        public List<int> ValidFrequencies;

        public MorseCodeRuleSet(Dictionary<int, string> wordTermsByFrequency)
        {
            WordTermsByFrequency = wordTermsByFrequency;
            ValidFrequencies = new List<int>(wordTermsByFrequency.Keys);
            ValidFrequencies.Sort();
        }

        public string GetWordTerm(int frequency)
        {
            return WordTermsByFrequency[frequency];
        }
    }
}
