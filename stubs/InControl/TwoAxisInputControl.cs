// Stand-in for InControl.TwoAxisInputControl (a stick or d-pad read as one 2D value).
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// Keeps only the 2D value and its pressed and released edges, without the Left, Right, Up and
    /// Down direction controls that InControl's TwoAxisInputControl exposes.
    /// </summary>
    public class TwoAxisInputControl
    {
        private Vector2 thisValue;
        private Vector2 lastValue;
        private bool clearPending;

        internal TwoAxisInputControl()
        {
        }

        public float X
        {
            get { return thisValue.x; }
        }

        public float Y
        {
            get { return thisValue.y; }
        }

        public Vector2 Value
        {
            get { return thisValue; }
        }

        public bool IsPressed
        {
            get { return IsNonZero(thisValue); }
        }

        public bool WasPressed
        {
            get { return IsNonZero(thisValue) && !IsNonZero(lastValue); }
        }

        public bool WasReleased
        {
            get { return !IsNonZero(thisValue) && IsNonZero(lastValue); }
        }

        internal void Commit(float x, float y)
        {
            lastValue = thisValue;
            thisValue = new Vector2(x, y);
            if (clearPending)
            {
                lastValue = thisValue;
                clearPending = false;
            }
        }

        internal void ClearInputState()
        {
            thisValue = new Vector2(0f, 0f);
            lastValue = thisValue;
            clearPending = true;
        }

        private static bool IsNonZero(Vector2 v)
        {
            return v.x != 0f || v.y != 0f;
        }
    }
}
