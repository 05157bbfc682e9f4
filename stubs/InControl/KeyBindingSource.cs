// Stand-in for InControl.KeyBindingSource (a binding to a keyboard key combination, read from the engine's Input).
using System;
using System.Linq;
using UnityEngine;

namespace InControl
{
    public class KeyBindingSource : BindingSource
    {
        private readonly Key[] keys;

        internal KeyBindingSource(Key[] keys)
        {
            this.keys = keys;
        }

        public override BindingSourceType BindingSourceType
        {
            get { return BindingSourceType.KeyBindingSource; }
        }

        // Pressed while every key of the combination is held.
        internal override float GetValue(InputDevice device)
        {
            return keys.Length > 0 && keys.All(IsKeyPressed) ? 1f : 0f;
        }

        // A key the engine has no KeyCode for is never pressed.
        internal static bool IsKeyPressed(Key key)
        {
            string name = key.ToString();
            if (name.StartsWith("Pad", StringComparison.Ordinal))
            {
                name = "Keypad" + name.Substring(3);
            }
            KeyCode keyCode;
            return Enum.TryParse(name, out keyCode) && UnityEngine.Input.GetKey(keyCode);
        }

        public override bool Equals(object other)
        {
            KeyBindingSource binding = other as KeyBindingSource;
            return binding != null && binding.keys.SequenceEqual(keys);
        }

        public override int GetHashCode()
        {
            return keys.Length;
        }
    }
}
