// Stand-in for UnityEngine.PropertyAttribute (engine inspector): base of field attributes for the editor.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
    }
}
