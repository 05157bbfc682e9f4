/*
 * Attribute marking fixture methods that RunTest starts after each test case finishes.
 */
using System;

namespace Assets.Scripts.AutomatedTesting
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class Teardown : Attribute
    {
        public Teardown()
        {
        }
    }
}
