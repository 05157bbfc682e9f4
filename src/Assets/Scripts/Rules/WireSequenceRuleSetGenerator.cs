using System.Collections.Generic;
using BombGame;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Sizes of the wire sequence module, and a random non-empty set of cut terminals for each
    /// colour and occurrence.
    /// </summary>
    public class WireSequenceRuleSetGenerator : AbstractRuleSetGenerator
    {
        public static readonly int NUM_PAGES = 4;

        public static readonly int NUM_PER_PAGE = 3;

        /// <summary>
        /// Red, blue and black.
        /// </summary>
        public static readonly int NUM_COLOURS = 3;

        /// <summary>
        /// The module keeps this many wires plus one (at most this many of one colour), and fills
        /// the pages up with blanks.
        /// </summary>
        public static readonly int NumWiresPerColour = 8;

        /// <summary>
        /// Pages' worth of blank slots added to the wires; NumWiresPerColour + 1 wires and these
        /// blanks fill all NUM_PAGES pages.
        /// </summary>
        public static readonly int BLANK_PAGE_COUNT = 1;

        protected static readonly WireColor[] Colours = { WireColor.red, WireColor.blue, WireColor.black };

        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            WireSequenceRuleSet rules = new WireSequenceRuleSet();
            foreach (WireColor colour in Colours)
            {
                List<List<int>> byNumber = new List<List<int>>();
                for (int number = 0; number < NumWiresPerColour; number++)
                {
                    // A mask of 1 to 7 picks a non-empty set of the three terminals.
                    int mask = rand.Next(1, 1 << NUM_PER_PAGE);
                    List<int> terminals = new List<int>();
                    for (int to = 0; to < NUM_PER_PAGE; to++)
                    {
                        if ((mask & (1 << to)) != 0)
                        {
                            terminals.Add(to);
                        }
                    }
                    byNumber.Add(terminals);
                }
                rules.CutTerminals.Add(colour, byNumber);
            }
            return rules;
        }
    }
}
