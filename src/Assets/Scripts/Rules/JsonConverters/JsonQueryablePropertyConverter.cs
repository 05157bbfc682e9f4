/*
 * Serializes a QueryableProperty by its Name and resolves a name back to one of the shared
 * instances held in public static fields of QueryableProperty types in the same assembly. Reading
 * returns the very object stored in that field, never a new one.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;

namespace Assets.Scripts.Rules.JsonConverters
{
    /// <summary>
    /// Writes a queryable property as its name, and reads it back as the static property of that
    /// name declared on a QueryableProperty class.
    /// </summary>
    public class JsonQueryablePropertyConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(QueryableProperty).IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((QueryableProperty)value).Name);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // Any non-null token is taken as a string, so the token must be a JSON string.
            string name = (string)reader.Value;
            // Reflection runs on every read, and the first field whose Name matches wins, so names
            // need to be unique across all queryable property classes. For example,
            // "lastWireIsColor" resolves to QueryableWireProperty.LastWireIsColor.
            foreach (Type type in typeof(QueryableProperty).Assembly.GetTypes())
            {
                if (!typeof(QueryableProperty).IsAssignableFrom(type))
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    QueryableProperty property = field.GetValue(null) as QueryableProperty;
                    if (property != null && property.Name == name)
                    {
                        return property;
                    }
                }
            }
            throw new JsonSerializationException("Unknown queryable property: " + name);
        }
    }
}
