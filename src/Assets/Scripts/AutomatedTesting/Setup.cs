/*
 * Attribute marking fixture methods that RunTest starts before each test case.
 */
using System;

namespace Assets.Scripts.AutomatedTesting
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class Setup : Attribute
    {
        public Setup()
        {
        }
    }
}
