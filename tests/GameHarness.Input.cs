// Test helpers for input: a pad of the game's virtual gamepad kind held by the test, and the mouse of the engine stand-in.
using System;
using System.Collections.Generic;
using Assets.Scripts.Input;
using EngineStandIn;
using InControl;
using UnityEngine;

namespace Tests
{
    public static partial class GameHarness
    {
        /// <summary>The game's virtual gamepad, which also keeps the rumble the game sends to its motors.</summary>
        public class RumblePad : KTVirtualGamepadDevice
        {
            public readonly List<float> Sent = new List<float>();

            public float Motor { get; private set; }

            public override void Vibrate(float leftMotor, float rightMotor)
            {
                Motor = leftMotor;
                Sent.Add(leftMotor);
            }
        }

        /// <summary>
        /// A pad plugged in for the test, pressed through the game's own action set bound as the game's bot binds
        /// it (D-pad, right stick, A selects, B backs out); unplugged on dispose.
        /// </summary>
        public sealed class Pad : IDisposable
        {
            public readonly RumblePad Device = new RumblePad();
            public readonly DefuserActions Actions = new DefuserActions();

            public Pad()
            {
                Actions.ChangeSelectionLeft.AddDefaultBinding(InputControlType.DPadLeft);
                Actions.ChangeSelectionUp.AddDefaultBinding(InputControlType.DPadUp);
                Actions.ChangeSelectionRight.AddDefaultBinding(InputControlType.DPadRight);
                Actions.ChangeSelectionDown.AddDefaultBinding(InputControlType.DPadDown);
                Actions.RotateLeft.AddDefaultBinding(InputControlType.RightStickLeft);
                Actions.RotateRight.AddDefaultBinding(InputControlType.RightStickRight);
                Actions.Select.AddDefaultBinding(InputControlType.Action1);
                Actions.Deselect.AddDefaultBinding(InputControlType.Action2);
                Actions.Menu.AddDefaultBinding(InputControlType.Start);
                InputManager.AttachDevice(Device);
            }

            /// <summary>Makes this pad the game's device in gamepad mode, as a press on the title does.</summary>
            public Pad TakeControl()
            {
                KTInputManager.Instance.SetControlType(ControlType.Gamepad);
                KTInputManager.Instance.SetCurrentDevice(Device);
                Engine.Step();
                return this;
            }

            /// <summary>Press and release, then the frames the game reads them in.</summary>
            public void Tap(PlayerAction action)
            {
                Device.DoAction(action, false);
                Engine.Run(3);
            }

            public void Hold(PlayerAction action)
            {
                Device.DoAction(action, true);
                Engine.Run(2);
            }

            public void Release(PlayerAction action)
            {
                Device.ClearAction(action);
                Engine.Run(2);
            }

            public void Dispose()
            {
                InputManager.DetachDevice(Device);
                Actions.Destroy();
            }
        }

        /// <summary>The engine stand-in's mouse, at rest in the middle of the screen; let go on dispose.</summary>
        public sealed class Mouse : IDisposable
        {
            public Mouse()
            {
                InputState.Clear();
                InputState.MousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            }

            public void MoveTo(float x, float y)
            {
                InputState.MousePosition = new Vector3(x, y, 0f);
            }

            /// <summary>Button down for the frames given, then up, and the frame that reads the release.</summary>
            public void Click(int button, int framesDown = 1)
            {
                InputState.SetMouseButton(button, true);
                Engine.Run(framesDown);
                InputState.SetMouseButton(button, false);
                Engine.Step();
            }

            public void Dispose()
            {
                InputState.Clear();
            }
        }

        /// <summary>The current selection of the game's selection tree.</summary>
        public static Selectable Current
        {
            get { return KTInputManager.Instance.SelectableManager.GetCurrentSelectable(); }
        }
    }
}
