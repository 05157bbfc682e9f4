using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// "If every query holds, act on position Solution." A rule with no queries always holds, so it
    /// ends a list as the otherwise case.
    /// </summary>
    public class Rule
    {
        public List<Query> Queries = new List<Query>();

        /// <summary>
        /// Position counted from 0; a negative one counts from the end, so -1 is the last.
        /// </summary>
        public int Solution;

        public bool IsSatisfied(BombComponent component)
        {
            foreach (Query query in Queries)
            {
                if (!query.Property.QueryFunc(component, query.Args))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The position among count items.
        /// </summary>
        public int GetSolutionIndex(int count)
        {
            return Solution >= 0 ? Solution : count + Solution;
        }

        public override string ToString()
        {
            string position = Solution >= 0 ? (Solution + 1).ToString() : (Solution == -1 ? "last" : (-Solution) + " from last");
            if (Queries.Count == 0)
            {
                return "Otherwise, position " + position;
            }
            List<string> conditions = new List<string>();
            foreach (Query query in Queries)
            {
                conditions.Add(query.ToString());
            }
            return "If " + string.Join(" and ", conditions.ToArray()) + ", position " + position;
        }
    }
}
