// Stand-in for UnityEngine.AsyncOperation (engine core): an operation that completes on a later frame.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private bool done;

        public AsyncOperation()
        {
            allowSceneActivation = true;
        }

        public bool isDone
        {
            get { return done; }
        }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; }

        public int priority { get; set; }

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            progress = 1f;
            done = true;
            if (completed != null)
            {
                completed(this);
            }
        }

        /// <summary>Lets a stand-in derived elsewhere finish the operation.</summary>
        protected void SetDone()
        {
            Complete();
        }
    }
}
