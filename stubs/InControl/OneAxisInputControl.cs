// Stand-in for InControl.OneAxisInputControl (a value with this tick's and last tick's state: pressed, was pressed, was released).
namespace InControl
{
    public class OneAxisInputControl
    {
        private float thisValue;
        private float lastValue;
        private bool clearPending;

        public float Value
        {
            get { return thisValue; }
        }

        public bool IsPressed
        {
            get { return thisValue != 0f; }
        }

        public bool WasPressed
        {
            get { return thisValue != 0f && lastValue == 0f; }
        }

        public bool WasReleased
        {
            get { return thisValue == 0f && lastValue != 0f; }
        }

        // Makes the value current; true when it differs from the last tick's.
        internal bool SetValue(float value)
        {
            lastValue = thisValue;
            thisValue = value;
            if (clearPending)
            {
                lastValue = thisValue;
                clearPending = false;
            }
            return thisValue != lastValue;
        }

        // Forgets the current state; what is still held on the next tick does not count as a new press.
        internal void ClearInputState()
        {
            thisValue = 0f;
            lastValue = 0f;
            clearPending = true;
        }
    }
}
