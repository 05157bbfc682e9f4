// Stand-in for InControl.PlayerAction (one named action, pressed when any of its bindings is).
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
    /// <summary>
    /// Default bindings go straight into the one binding list, skipping duplicates; InControl's
    /// PlayerAction also records them as defaults, so that resetting bindings can restore them.
    /// </summary>
    public class PlayerAction : OneAxisInputControl
    {
        private readonly List<BindingSource> bindings = new List<BindingSource>();
        private readonly ReadOnlyCollection<BindingSource> readOnlyBindings;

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
            SetValue(value);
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
