/*
 * Builds a Morse code rule set by pairing randomly chosen frequencies with randomly chosen word
 * keys, sixteen pairs per call. The constructor fills both candidate pools, and CreateRules checks
 * them, then draws from copies of both pools without replacement and passes the resulting map to
 * MorseCodeRuleSet. The checks throw before any drawing if two localized words are the same or if
 * either pool is too small.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Records;
using UnityEngine;

namespace Assets.Scripts.Rules
{
    public class MorseCodeRuleSetGenerator : AbstractRuleSetGenerator
    {
        protected static ILog Logger = LogManager.GetLogger(typeof(MorseCodeRuleSetGenerator));
        /// <summary>
        /// Number of frequency-to-word pairs in each rule set; both pools must hold at least this
        /// many distinct entries.
        /// </summary>
        protected static readonly int NUM_FREQUENCIES_USED = 16;

        protected List<int> possibleFrequencies;
        protected List<string> possibleTerms;

        public MorseCodeRuleSetGenerator() : base()
        {
            // Twenty-one candidates; any repeated value would be dropped later by the Distinct
            // call.
            possibleFrequencies = new List<int>()
            {
                502, 505, 512, 515, 522, 525, 532, 535, 542, 545, 552, 555, 562, 565, 572, 575, 582, 585, 592, 595, 600
            };
            possibleTerms = new List<string>()
            {
                "MorseComponent/rule_Option1",
                "MorseComponent/rule_Option2",
                "MorseComponent/rule_Option3",
                "MorseComponent/rule_Option4",
                "MorseComponent/rule_Option5",
                "MorseComponent/rule_Option6",
                "MorseComponent/rule_Option7",
                "MorseComponent/rule_Option8",
                "MorseComponent/rule_Option9",
                "MorseComponent/rule_Option10",
                "MorseComponent/rule_Option11",
                "MorseComponent/rule_Option12",
                "MorseComponent/rule_Option13",
                "MorseComponent/rule_Option14",
                "MorseComponent/rule_Option15",
                "MorseComponent/rule_Option16",
                "MorseComponent/rule_Option17",
                "MorseComponent/rule_Option18",
                "MorseComponent/rule_Option19",
                "MorseComponent/rule_Option20",
                "MorseComponent/rule_Option21"
            };
        }

        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            var localizedWords = new List<string>();
            foreach (var term in possibleTerms)
            {
                localizedWords.Add(Localization.GetLocalizedString(term));
            }
            // Each localized string that occurs more than once appears here once for every extra
            // copy, so two identical words cause a throw.
            var duplicates = localizedWords.GroupBy(s => s).SelectMany(grp => grp.Skip(1)).ToArray();
            if (duplicates.Length > 0)
            {
                throw new Exception("Duplicate morse code words detected: " + string.Join(",", duplicates));
            }

            // Removing repeated frequencies first keeps dict.Add below from throwing on a repeated
            // key.
            possibleFrequencies = possibleFrequencies.Distinct().ToList();
            if (possibleFrequencies.Count < NUM_FREQUENCIES_USED || localizedWords.Count < NUM_FREQUENCIES_USED)
            {
                throw new Exception("Not enough frequencies or words to satisfy desired rule set size!");
            }

            var dict = new Dictionary<int, string>();
            // The copies are used up by RemoveAt so the pools stay intact for later calls; with 21
            // frequencies the draws range over 21, 20, and so on down to 6 entries, leaving five
            // unused.
            List<int> choicesFreq = new List<int>(possibleFrequencies);
            List<string> choicesWords = new List<string>(possibleTerms);
            for (int i = 0; i < NUM_FREQUENCIES_USED; ++i)
            {
                var idxFreq = rand.Next(0, choicesFreq.Count);
                var freq = choicesFreq[idxFreq];
                choicesFreq.RemoveAt(idxFreq);
                var idxWord = rand.Next(0, choicesWords.Count);
                var word = choicesWords[idxWord];
                choicesWords.RemoveAt(idxWord);
                dict.Add(freq, word);
            }

            var rules = new MorseCodeRuleSet(dict);
            return rules;
        }
    }
}
