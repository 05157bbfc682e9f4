using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Who's on First: the display word names the button whose label to read; that label's list
    /// gives the labels in order, and the first one on the module is the button to press.
    /// </summary>
    public class WhosOnFirstRuleSet : AbstractRuleSet
    {
        public static readonly int NUM_DISPLAY_TERMS = 12;

        public static readonly int NUM_KEYPAD_TERM_SETS = 2;

        public static readonly int NUM_TERMS_PER_KEYPAD_SET = 8;

        /// <summary>
        /// Terms of the words the display can show.
        /// </summary>
        public static List<string> DisplayTerms = CreateTerms("WhosOnFirstComponent/display_", 0, NUM_DISPLAY_TERMS);

        /// <summary>
        /// Sets of button label terms; a module shows labels from one set.
        /// </summary>
        public static List<List<string>> KeypadTerms = CreateKeypadTerms();

        /// <summary>
        /// For each display term, the position of the button whose label to read.
        /// </summary>
        public Dictionary<string, int> ButtonToReadByDisplay = new Dictionary<string, int>();

        /// <summary>
        /// For each label term, the labels of its set in the order to look for them.
        /// </summary>
        public Dictionary<string, List<string>> LabelOrderByLabel = new Dictionary<string, List<string>>();

        /// <summary>
        /// Whether pressing the button at index is right for what the module shows now.
        /// </summary>
        public bool ButtonPushed(WhosOnFirstComponent component, int index)
        {
            if (component.CurrentDisplayTermIndex < 0)
            {
                return false;
            }
            string displayTerm = DisplayTerms[component.CurrentDisplayTermIndex];
            string readLabel = component.Buttons[ButtonToReadByDisplay[displayTerm]].GetTerm();
            foreach (string label in LabelOrderByLabel[readLabel])
            {
                for (int i = 0; i < component.Buttons.Length; i++)
                {
                    if (component.Buttons[i].GetTerm() == label)
                    {
                        return i == index;
                    }
                }
            }
            return false;
        }

        protected static List<string> CreateTerms(string prefix, int first, int count)
        {
            List<string> terms = new List<string>();
            for (int i = first + 1; i <= first + count; i++)
            {
                terms.Add(prefix + i.ToString("00"));
            }
            return terms;
        }

        protected static List<List<string>> CreateKeypadTerms()
        {
            List<List<string>> sets = new List<List<string>>();
            for (int i = 0; i < NUM_KEYPAD_TERM_SETS; i++)
            {
                sets.Add(CreateTerms("WhosOnFirstComponent/label_", i * NUM_TERMS_PER_KEYPAD_SET, NUM_TERMS_PER_KEYPAD_SET));
            }
            return sets;
        }
    }
}
