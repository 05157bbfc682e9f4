using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
    public class RuleUtil
    {
        /// <summary>
        /// Replaces each "{name}" in text with the value of args[name]; unknown names stay as they
        /// are.
        /// </summary>
        public static string SubArgs(string text, Dictionary<string, object> args)
        {
            string result = text;
            foreach (KeyValuePair<string, object> arg in args)
            {
                result = result.Replace("{" + arg.Key + "}", arg.Value != null ? arg.Value.ToString() : string.Empty);
            }
            return result;
        }
    }
}
