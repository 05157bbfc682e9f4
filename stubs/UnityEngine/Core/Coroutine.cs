// Stand-in for UnityEngine.Coroutine (engine core): a running coroutine, driven by the frame loop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float waitUntil;
        internal int yieldFrame;
        internal bool done;
        internal string methodName;

        internal Coroutine()
        {
        }
    }
}
