using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Which button answers each flashed colour, by whether the serial number has a vowel and by
    /// the strike count (0, 1, or 2 and more).
    /// </summary>
    public class SimonRuleSet : AbstractRuleSet
    {
        public static readonly int MAX_STRIKE_COLUMN = 2;

        protected static readonly string VOWELS = "AEIOU";

        public Dictionary<bool, List<int[]>> SolutionMaps = new Dictionary<bool, List<int[]>>();

        /// <summary>
        /// Entry i is the button to press when colour i flashes.
        /// </summary>
        public int[] GetSolutionMap(string serialNumber, int numStrikes)
        {
            bool hasVowel = false;
            foreach (char c in (serialNumber ?? string.Empty).ToUpperInvariant())
            {
                if (VOWELS.IndexOf(c) >= 0)
                {
                    hasVowel = true;
                }
            }
            int column = numStrikes < MAX_STRIKE_COLUMN ? numStrikes : MAX_STRIKE_COLUMN;
            return SolutionMaps[hasVowel][column];
        }
    }
}
