// Stand-in for InControl.InputControl (one button or axis of a device, with this tick's and last tick's value).
namespace InControl
{
    public class InputControl : OneAxisInputControl
    {
        public static readonly InputControl Null = new InputControl("None", InputControlType.None);

        private float nextValue;

        internal InputControl(string handle, InputControlType target)
        {
            Handle = handle;
            Target = target;
        }

        internal string Handle { get; private set; }

        internal InputControlType Target { get; private set; }

        public static implicit operator float(InputControl control)
        {
            return control.Value;
        }

        internal bool IsButton
        {
            get
            {
                switch (Target)
                {
                    case InputControlType.Action1:
                    case InputControlType.Action2:
                    case InputControlType.Action3:
                    case InputControlType.Action4:
                    case InputControlType.LeftBumper:
                    case InputControlType.RightBumper:
                    case InputControlType.LeftTrigger:
                    case InputControlType.RightTrigger:
                    case InputControlType.LeftStickButton:
                    case InputControlType.RightStickButton:
                    case InputControlType.Back:
                    case InputControlType.Start:
                    case InputControlType.Select:
                    case InputControlType.Options:
                    case InputControlType.Share:
                    case InputControlType.View:
                    case InputControlType.Menu:
                    case InputControlType.Plus:
                    case InputControlType.Minus:
                    case InputControlType.Command:
                    case InputControlType.TouchPadButton:
                        return true;
                    default:
                        return false;
                }
            }
        }

        internal void PreUpdate()
        {
            nextValue = 0f;
        }

        // Within one tick the largest value reported wins, so several sources of one control add up like an OR.
        internal void UpdateWithValue(float value)
        {
            if (System.Math.Abs(value) > System.Math.Abs(nextValue))
            {
                nextValue = value;
            }
        }

        // Makes the reported value current; true when it differs from the last tick's.
        internal bool Commit()
        {
            return SetValue(nextValue);
        }
    }
}
