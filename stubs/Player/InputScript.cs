// The player's input (no engine counterpart): timed lines of a text file handed to the engine stand-in's InputState, as the engine hands the game its devices.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using EngineStandIn;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Lines of "frame what arguments": key KEYCODE down|up; mouse X Y; mousebutton N down|up; button NAME down|up;
    /// joystick NAME (plugged in); joystickbutton J B down|up; joystickaxis J A VALUE. Blank lines and # comments are skipped.
    /// </summary>
    public class InputScript
    {
        private readonly List<KeyValuePair<int, string[]>> lines = new List<KeyValuePair<int, string[]>>();
        private int next;

        public InputScript(string path)
        {
            foreach (string line in File.ReadAllLines(path))
            {
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0 && !words[0].StartsWith("#"))
                {
                    lines.Add(new KeyValuePair<int, string[]>(int.Parse(words[0]), words));
                }
            }
            lines.Sort((a, b) => a.Key.CompareTo(b.Key));
        }

        /// <summary>Applies the lines of this frame and of the frames before it not yet applied.</summary>
        public void Apply(int frame)
        {
            for (; next < lines.Count && lines[next].Key <= frame; next++)
            {
                string[] w = lines[next].Value;
                bool down = w[w.Length - 1] == "down";
                switch (w[1])
                {
                    case "key":
                        InputState.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[2]), down);
                        break;
                    case "mouse":
                        InputState.MousePosition = new Vector3(Number(w[2]), Number(w[3]), 0f);
                        break;
                    case "mousebutton":
                        InputState.SetMouseButton(int.Parse(w[2]), down);
                        break;
                    case "button":
                        InputState.SetButton(string.Join(" ", w, 2, w.Length - 3), down);
                        break;
                    case "joystick":
                        InputState.ConnectJoystick(string.Join(" ", w, 2, w.Length - 2));
                        break;
                    case "joystickbutton":
                        InputState.SetButton("joystick " + w[2] + " button " + w[3], down);
                        break;
                    case "joystickaxis":
                        InputState.SetJoystickAxis(int.Parse(w[2]), int.Parse(w[3]), Number(w[4]));
                        break;
                    default:
                        throw new FormatException("Unknown input line: " + string.Join(" ", w));
                }
            }
        }

        private static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }
    }
}
