using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Columns of keypad symbols. The keypad's buttons are pressed in the order their symbols have
    /// in the first column that holds all of them.
    /// </summary>
    public class KeypadRuleSet : AbstractRuleSet
    {
        public List<List<string>> Columns = new List<List<string>>();

        /// <summary>
        /// Button indices in the order to press them.
        /// </summary>
        public List<int> GetSolution(KeypadComponent keypad)
        {
            List<string> column = null;
            foreach (List<string> candidate in Columns)
            {
                if (keypad.Symbols.TrueForAll(candidate.Contains))
                {
                    column = candidate;
                    break;
                }
            }
            List<int> order = new List<int>();
            for (int i = 0; i < keypad.Symbols.Count; i++)
            {
                order.Add(i);
            }
            if (column != null)
            {
                order.Sort((a, b) => column.IndexOf(keypad.Symbols[a]).CompareTo(column.IndexOf(keypad.Symbols[b])));
            }
            return order;
        }
    }
}
