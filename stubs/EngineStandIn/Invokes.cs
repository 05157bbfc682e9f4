// The engine stand-in's MonoBehaviour.Invoke and InvokeRepeating: calls by name on the simulated clock.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace EngineStandIn
{
    internal static class Invokes
    {
        private class Entry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Repeat;
        }

        private static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
        {
            entries.Add(new Entry { Owner = owner, Method = method, Due = Time.time + time, Repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            entries.RemoveAll(e => (object)e.Owner == owner && (method == null || e.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return entries.Exists(e => (object)e.Owner == owner && (method == null || e.Method == method));
        }

        internal static void Tick()
        {
            foreach (Entry e in entries.ToArray())
            {
                if (!entries.Contains(e) || e.Due > Time.time)
                {
                    continue;
                }
                if (e.Owner.destroyed)
                {
                    entries.Remove(e);
                    continue;
                }
                if (e.Repeat > 0f)
                {
                    e.Due += e.Repeat;
                }
                else
                {
                    entries.Remove(e);
                }
                if (e.Owner.gameObject.activeInHierarchy)
                {
                    MethodInfo m = Engine.FindMethod(e.Owner.GetType(), e.Method);
                    if (m == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    }
                    else
                    {
                        Engine.Invoke(m, e.Owner, null);
                    }
                }
            }
        }

        internal static void Clear()
        {
            entries.Clear();
        }
    }
}
