// Stand-in for UnityEngine.Input (engine input): no real device is present; it reads what EngineStandIn.InputState holds (nothing, unless the player or a test sets it).
using EngineStandIn;

namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { return InputState.MousePosition; }
        }

        public static Vector2 mouseScrollDelta
        {
            get { return InputState.MouseScrollDelta; }
        }

        public static int touchCount
        {
            // Always zero in this stub, while Unity reports the touches on a touch device.
            get { return 0; }
        }

        public static bool GetKey(KeyCode key)
        {
            return InputState.IsHeld("key" + (int)key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return InputState.WentDown("key" + (int)key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return InputState.WentUp("key" + (int)key);
        }

        public static bool GetMouseButton(int button)
        {
            return InputState.IsHeld("mouse" + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return InputState.WentDown("mouse" + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return InputState.WentUp("mouse" + button);
        }

        public static bool GetButton(string buttonName)
        {
            // A button name that was never set gives false here, while Unity throws an
            // ArgumentException for a name not defined in the input settings.
            return InputState.IsHeld("button" + buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return InputState.WentDown("button" + buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return InputState.WentUp("button" + buttonName);
        }

        public static void ResetInputAxes()
        {
            InputState.ResetEdges();
        }
    }
}
