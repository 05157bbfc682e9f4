using System;
using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// A question a rule can ask about a component, such as "the display is {displaydigit}". Text
    /// is the manual's wording, with its arguments in braces; QueryFunc answers it for a component
    /// and a set of arguments. Subclasses hold the properties of one module as static fields.
    /// </summary>
    public class QueryableProperty
    {
        public string Name;

        public string Text;

        public Func<BombComponent, Dictionary<string, object>, bool> QueryFunc;

        public override string ToString()
        {
            return Name;
        }
    }
}
