// Stand-in for UnityEngine.TextAreaAttribute (engine inspector): edit a string field in a multi-line box.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class TextAreaAttribute : PropertyAttribute
    {
        public TextAreaAttribute()
        {
        }
    }
}
