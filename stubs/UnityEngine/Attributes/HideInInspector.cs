// Stand-in for UnityEngine.HideInInspector (engine inspector): a serialized field the editor does not show.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
