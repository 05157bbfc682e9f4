// Stand-in for the Steamworks.NET callback dispatcher: results wait in a queue until SteamAPI.RunCallbacks in a later frame.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    internal interface ISteamResultHandler
    {
        void Deliver(object result);
    }

    internal static class CallbackQueue
    {
        private sealed class Pending
        {
            public int Frame;
            public ulong Call;
            public object Result;
        }

        private static readonly List<Pending> pending = new List<Pending>();
        private static readonly Dictionary<ulong, ISteamResultHandler> callResults = new Dictionary<ulong, ISteamResultHandler>();
        private static readonly List<ISteamResultHandler> callbacks = new List<ISteamResultHandler>();
        private static ulong nextCall = 1;

        /// <summary>Queues the result of an asynchronous call and returns the call's handle.</summary>
        internal static SteamAPICall_t QueueCallResult(object result)
        {
            ulong call = nextCall++;
            pending.Add(new Pending { Frame = UnityEngine.Time.frameCount, Call = call, Result = result });
            return new SteamAPICall_t(call);
        }

        /// <summary>Queues a callback, delivered to every Callback of the result's type.</summary>
        internal static void QueueCallback(object result)
        {
            pending.Add(new Pending { Frame = UnityEngine.Time.frameCount, Call = 0, Result = result });
        }

        internal static void SetCallResult(SteamAPICall_t call, ISteamResultHandler handler)
        {
            callResults[call.m_SteamAPICall] = handler;
        }

        internal static void RemoveCallResult(SteamAPICall_t call, ISteamResultHandler handler)
        {
            ISteamResultHandler current;
            if (callResults.TryGetValue(call.m_SteamAPICall, out current) && current == handler)
            {
                callResults.Remove(call.m_SteamAPICall);
            }
        }

        internal static void AddCallback(ISteamResultHandler handler)
        {
            callbacks.Add(handler);
        }

        internal static void Clear()
        {
            pending.Clear();
        }

        /// <summary>
        /// Delivers, in order, the results queued before this frame; a result whose call has no CallResult set is dropped.
        /// </summary>
        internal static void Run()
        {
            int frame = UnityEngine.Time.frameCount;
            List<Pending> due = pending.FindAll(p => p.Frame < frame);
            pending.RemoveAll(p => p.Frame < frame);
            foreach (Pending item in due)
            {
                if (item.Call != 0)
                {
                    ISteamResultHandler handler;
                    if (callResults.TryGetValue(item.Call, out handler))
                    {
                        callResults.Remove(item.Call);
                        handler.Deliver(item.Result);
                    }
                }
                else
                {
                    foreach (ISteamResultHandler handler in callbacks.ToArray())
                    {
                        handler.Deliver(item.Result);
                    }
                }
            }
        }
    }
}
