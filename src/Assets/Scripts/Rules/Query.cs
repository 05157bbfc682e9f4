/*
 * Serializable query made of a queryable property and named arguments, both handled by custom JSON
 * converters. It renders as text by passing the property's text and the arguments to
 * RuleUtil.SubArgs.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Assets.Scripts.Rules.JsonConverters;

namespace Assets.Scripts.Rules
{
    public class Query
    {
        [JsonConverter(typeof(JsonQueryablePropertyConverter))]
        public QueryableProperty Property;
        [JsonConverter(typeof(JsonArgsDictionaryConverter))]
        public Dictionary<string, object> Args = new Dictionary<string, object>();

        public override string ToString()
        {
            return RuleUtil.SubArgs(Property.Text, Args);
        }
    }
}
