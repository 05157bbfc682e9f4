// Stand-in for InControl.DeviceBindingSource (a binding to one control of the action set's device).
namespace InControl
{
    public class DeviceBindingSource : BindingSource
    {
        internal DeviceBindingSource(InputControlType control)
        {
            Control = control;
        }

        public InputControlType Control { get; private set; }

        public override BindingSourceType BindingSourceType
        {
            get { return BindingSourceType.DeviceBindingSource; }
        }

        internal override float GetValue(InputDevice device)
        {
            return device == null ? 0f : device.GetControl(Control).Value;
        }

        public override bool Equals(object other)
        {
            DeviceBindingSource binding = other as DeviceBindingSource;
            return binding != null && binding.Control == Control;
        }

        public override int GetHashCode()
        {
            return Control.GetHashCode();
        }
    }
}
