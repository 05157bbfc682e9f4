// Test helper for the rules: NewWorld forgets static fields that look like singletons, which also empties the queryable
// properties (such as QueryableMemoryProperty.IsDisplayDigit); their first values are kept here and put back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Assets.Scripts.Rules;

namespace Tests
{
    public static partial class GameHarness
    {
        private static Dictionary<FieldInfo, object> queryableProperties;

        /// <summary>Runs when the tests load, before any NewWorld.</summary>
        [ModuleInitializer]
        internal static void KeepQueryableProperties()
        {
            queryableProperties = typeof(QueryableProperty).Assembly.GetTypes()
                .Where(t => typeof(QueryableProperty).IsAssignableFrom(t))
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsInitOnly && !f.IsLiteral)
                .ToDictionary(f => f, f => f.GetValue(null));
        }

        /// <summary>Puts back the queryable properties that NewWorld emptied.</summary>
        public static void RestoreQueryableProperties()
        {
            foreach (KeyValuePair<FieldInfo, object> field in queryableProperties)
            {
                field.Key.SetValue(null, field.Value);
            }
        }
    }
}
