using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Turns a value into a JSON object of its public fields and back, so that it can be a
    /// dictionary key when the dictionary is written as JSON.
    /// </summary>
    public class GenericJsonTypeConverter<T> : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            JObject json = JObject.Parse(text);
            object result = Activator.CreateInstance(typeof(T));
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                JToken token;
                if (json.TryGetValue(field.Name, out token))
                {
                    field.SetValue(result, token.ToObject(field.FieldType));
                }
            }
            return result;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string) || !(value is T))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
            // The fields are written one by one: serializing the value itself would come back here.
            JObject json = new JObject();
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object fieldValue = field.GetValue(value);
                json[field.Name] = fieldValue != null ? JToken.FromObject(fieldValue) : JValue.CreateNull();
            }
            return json.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
