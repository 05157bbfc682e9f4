/*
 * Json.NET converter for the Dictionary<string, object> that carries query arguments. Writing
 * emits a plain JSON object with each value serialized normally. Reading maps each JSON value to a
 * fixed CLR type so callers can cast it directly.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Assets.Scripts.Rules.JsonConverters
{
    /// <summary>
    /// Reads a query's arguments with whole numbers as int (not long), as the query functions cast
    /// them.
    /// </summary>
    public class JsonArgsDictionaryConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Dictionary<string, object>);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            foreach (KeyValuePair<string, object> arg in (Dictionary<string, object>)value)
            {
                writer.WritePropertyName(arg.Key);
                serializer.Serialize(writer, arg.Value);
            }
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            // A JSON null yields an empty dictionary, not null, so callers can index or enumerate
            // the result without a null check.
            if (reader.TokenType == JsonToken.Null)
            {
                return args;
            }
            foreach (JProperty property in JObject.Load(reader).Properties())
            {
                switch (property.Value.Type)
                {
                    // Value<int> converts instead of keeping the 64-bit value, so 3 becomes int 3.
                    // A whole number beyond the int range throws rather than being stored as long.
                    case JTokenType.Integer:
                        args[property.Name] = property.Value.Value<int>();
                        break;
                    // Floats narrow to float, so 0.1 is stored as the nearest single-precision
                    // value.
                    case JTokenType.Float:
                        args[property.Name] = property.Value.Value<float>();
                        break;
                    case JTokenType.Boolean:
                        args[property.Name] = property.Value.Value<bool>();
                        break;
                    case JTokenType.Null:
                        args[property.Name] = null;
                        break;
                    // Strings become their text without quotes; nested objects and arrays become
                    // their JSON text.
                    default:
                        args[property.Name] = property.Value.ToString();
                        break;
                }
            }
            return args;
        }
    }
}
