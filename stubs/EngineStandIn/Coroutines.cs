// The engine stand-in's coroutine scheduler: resumes each coroutine when what it yielded is done.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EngineStandIn
{
    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.routine = routine;
            co.stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    co.stack.Push((IEnumerator)y);
                    continue;
                }
                co.waitingOn = y;
                co.yieldFrame = Time.frameCount;
                if (y is WaitForSeconds)
                {
                    co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
                }
                return;
            }
        }

        internal static void Tick(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    Finish(co);
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    co.waitingOn = null;
                    Advance(co);
                }
            }
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            object y = co.waitingOn;
            if (y is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (y is Coroutine)
            {
                return ((Coroutine)y).done;
            }
            if (y is AsyncOperation)
            {
                return ((AsyncOperation)y).isDone;
            }
            if (Time.frameCount <= co.yieldFrame)
            {
                return false;
            }
            if (y is WaitForSeconds)
            {
                return Time.time >= co.waitUntil;
            }
            // A WaitForFixedUpdate is not told apart here, so it resumes in the next frame's pass
            // after Update; Unity resumes it after the next FixedUpdate.
            return true;
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.owner == owner)
            {
                Finish(routine);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.owner == owner && co.routine == routine)
                {
                    Finish(co);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.owner == owner && co.methodName == methodName)
                {
                    Finish(co);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if ((object)co.owner == owner)
                {
                    Finish(co);
                }
            }
        }

        internal static void Clear()
        {
            running.Clear();
        }
    }
}
