using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Columns of symbols drawn at random from the symbol pool, no symbol twice in a column.
    /// </summary>
    public class KeypadRuleSetGenerator : AbstractRuleSetGenerator
    {
        public static readonly int NUM_COLUMNS = 6;

        public static readonly int SYMBOLS_PER_COLUMN = 7;

        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            KeypadRuleSet rules = new KeypadRuleSet();
            for (int i = 0; i < NUM_COLUMNS; i++)
            {
                List<string> column;
                // A keypad shows four symbols of one column, so no other column may hold four of them.
                do
                {
                    List<string> pool = new List<string>(SymbolPool.Symbols);
                    column = new List<string>();
                    for (int j = 0; j < SYMBOLS_PER_COLUMN; j++)
                    {
                        int index = rand.Next(0, pool.Count);
                        column.Add(pool[index]);
                        pool.RemoveAt(index);
                    }
                }
                while (rules.Columns.Exists(c => c.Intersect(column).Count() >= 4));
                rules.Columns.Add(column);
            }
            return rules;
        }
    }
}
