/*
 * Builds SolutionMaps keyed by the hasVowel flag. Each entry holds one random permutation of the
 * four buttons for every strike column from 0 to MAX_STRIKE_COLUMN inclusive.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// A random order of the four buttons for each vowel case and strike column.
    /// </summary>
    public class SimonRuleSetGenerator : AbstractRuleSetGenerator
    {
        public static readonly int NUM_BUTTONS = 4;

        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            SimonRuleSet rules = new SimonRuleSet();
            foreach (bool hasVowel in new[] { true, false })
            {
                List<int[]> maps = new List<int[]>();
                for (int column = 0; column <= SimonRuleSet.MAX_STRIKE_COLUMN; column++)
                {
                    maps.Add(CreatePermutation());
                }
                rules.SolutionMaps.Add(hasVowel, maps);
            }
            return rules;
        }

        protected int[] CreatePermutation()
        {
            int[] map = new int[NUM_BUTTONS];
            for (int i = 0; i < NUM_BUTTONS; i++)
            {
                map[i] = i;
            }
            // This is a Fisher–Yates shuffle: j ranges over 0 to i inclusive, so every order is
            // equally likely and each button appears exactly once. For example, starting from
            // 0,1,2,3, a draw of j = 1 at i = 3 gives 0,3,2,1.
            for (int i = NUM_BUTTONS - 1; i > 0; i--)
            {
                int j = rand.Next(0, i + 1);
                int swap = map[i];
                map[i] = map[j];
                map[j] = swap;
            }
            return map;
        }
    }
}
