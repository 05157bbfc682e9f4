/*
 * Pairs a test method with the argument it is started with.
 */
using System.Reflection;

namespace Assets.Scripts.AutomatedTesting
{
    public class TestCase
    {
        public MethodInfo MethodInfo;
        public object Arg;
    }
}
