// The engine stand-in's input state (no engine counterpart): the pointer, mouse buttons, keys, named buttons and joysticks, set by the player or a test and read by UnityEngine.Input.
using System.Collections.Generic;
using UnityEngine;

namespace EngineStandIn
{
    public static class InputState
    {
        private static readonly HashSet<string> held = new HashSet<string>();
        private static HashSet<string> thisFrame = new HashSet<string>();
        private static HashSet<string> lastFrame = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        static InputState()
        {
            Engine.BeforeUpdate += Snapshot;
        }

        /// <summary>The pointer in screen pixels, from the bottom left.</summary>
        public static Vector3 MousePosition { get; set; }

        public static Vector2 MouseScrollDelta { get; set; }

        /// <summary>The joysticks plugged in, by the engine's joystick name, numbered from 1 in this order.</summary>
        internal static readonly List<string> JoystickNames = new List<string>();

        public static void ConnectJoystick(string joystickName)
        {
            JoystickNames.Add(joystickName);
        }

        public static void SetMouseButton(int button, bool down)
        {
            Set("mouse" + button, down);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Set("key" + (int)key, down);
        }

        public static void SetButton(string buttonName, bool down)
        {
            Set("button" + buttonName, down);
        }

        /// <summary>A joystick's axis (numbered from 1, as the engine's), from -1 to 1; it stays where it is set.</summary>
        public static void SetJoystickAxis(int joystick, int axis, float value)
        {
            axes["joystick " + joystick + " axis " + axis] = value;
        }

        internal static float JoystickAxis(int joystick, int axis)
        {
            float value;
            return axes.TryGetValue("joystick " + joystick + " axis " + axis, out value) ? value : 0f;
        }

        /// <summary>Nothing held, the pointer at the corner, as after a fresh start.</summary>
        public static void Clear()
        {
            held.Clear();
            axes.Clear();
            JoystickNames.Clear();
            thisFrame.Clear();
            lastFrame.Clear();
            MousePosition = Vector3.zero;
            MouseScrollDelta = Vector2.zero;
        }

        internal static bool IsHeld(string name)
        {
            return thisFrame.Contains(name);
        }

        internal static bool WentDown(string name)
        {
            return thisFrame.Contains(name) && !lastFrame.Contains(name);
        }

        internal static bool WentUp(string name)
        {
            return !thisFrame.Contains(name) && lastFrame.Contains(name);
        }

        /// <summary>Forgets this frame's edges, as the engine's ResetInputAxes does.</summary>
        internal static void ResetEdges()
        {
            lastFrame = new HashSet<string>(thisFrame);
        }

        private static void Set(string name, bool down)
        {
            if (down)
            {
                held.Add(name);
            }
            else
            {
                held.Remove(name);
            }
        }

        // What is held at the start of a frame is what every script reads during it.
        private static void Snapshot()
        {
            lastFrame = thisFrame;
            thisFrame = new HashSet<string>(held);
        }
    }
}
