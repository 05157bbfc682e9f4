/*
 * Attribute marking fixture methods that TestFixture.PerformOneTimeSetup starts as coroutines.
 */
using System;

namespace Assets.Scripts.AutomatedTesting
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class OneTimeSetup : Attribute
    {
        public OneTimeSetup()
        {
        }
    }
}
