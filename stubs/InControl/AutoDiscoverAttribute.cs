// Stand-in for InControl.AutoDiscoverAttribute (marks a device profile for discovery).
using System;

namespace InControl
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AutoDiscoverAttribute : Attribute
    {
    }
}
