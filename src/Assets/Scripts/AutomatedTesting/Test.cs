/*
 * Attribute marking fixture methods that GetTestCases collects as test cases.
 */
using System;

namespace Assets.Scripts.AutomatedTesting
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class Test : Attribute
    {
        public Test()
        {

        }
    }
}
