// Stand-in for InControl.PlayerAction (one named action, pressed when any of its bindings is).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
    public class PlayerAction
    {
        private readonly List<BindingSource> bindings = new List<BindingSource>();
        private readonly ReadOnlyCollection<BindingSource> readOnlyBindings;
        private float thisValue;
        private float lastValue;
        private bool clearPending;

        internal PlayerAction(string name)
        {
            Name = name;
            readOnlyBindings = bindings.AsReadOnly();
        }

        public string Name { get; private set; }

        public ReadOnlyCollection<BindingSource> Bindings
        {
            get { return readOnlyBindings; }
        }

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

        public void AddDefaultBinding(InputControlType control)
        {
            AddBinding(new DeviceBindingSource(control));
        }

        public void AddDefaultBinding(params Key[] keys)
        {
            AddBinding(new KeyBindingSource(keys));
        }

        internal void Update(InputDevice device)
        {
            float value = 0f;
            foreach (BindingSource binding in bindings)
            {
                float bindingValue = binding.GetValue(device);
                if (System.Math.Abs(bindingValue) > System.Math.Abs(value))
                {
                    value = bindingValue;
                }
            }
            lastValue = thisValue;
            thisValue = value;
            if (clearPending)
            {
                lastValue = thisValue;
                clearPending = false;
            }
        }

        // Forgets the current state; a binding still held on the next update does not count as a new press.
        internal void ClearInputState()
        {
            thisValue = 0f;
            lastValue = 0f;
            clearPending = true;
        }

        private void AddBinding(BindingSource binding)
        {
            foreach (BindingSource existing in bindings)
            {
                if (existing.Equals(binding))
                {
                    return;
                }
            }
            bindings.Add(binding);
        }
    }
}
