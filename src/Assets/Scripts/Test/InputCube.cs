/*
 * Lights a cube in its chosen color while one button's selected event holds, and grey otherwise,
 * so press, hold and release can be watched per button. Each frame it reads the three states
 * either from an InControl action or from a Unity named button, following the static switch in
 * InputBufferTester, then paints the renderer from the state chosen by InputEvent.
 */
using UnityEngine;

namespace Assets.Scripts.Test
{
    public class InputCube : MonoBehaviour
    {
        /// <summary>
        /// Down and Released are one-frame edges, so cubes set to them flash for a single frame;
        /// Pressed stays lit while the button is held.
        /// </summary>
        public enum InputEventEnum
        {
            Down,
            Pressed,
            Released
        }

        public InputEventEnum InputEvent;
        public Color Color;
        /// <summary>
        /// Picks Action1 to Action4 under InControl, or is appended to "testButton" for Unity
        /// input.
        /// </summary>
        public int ButtonNum;

        private void Update()
        {
            bool down = false;
            bool pressed = false;
            bool released = false;
            
            if (InputBufferTester.useInControl)
            {
                // Action1 is also what any ButtonNum outside 1 to 4 ends up reading.
                InControl.InputControl control = InControl.InputManager.ActiveDevice.Action1;

                switch (ButtonNum)
                {
                    case 1:
                        control = InControl.InputManager.ActiveDevice.Action1;
                        break;
                    case 2:
                        control = InControl.InputManager.ActiveDevice.Action2;
                        break;
                    case 3:
                        control = InControl.InputManager.ActiveDevice.Action3;
                        break;
                    case 4:
                        control = InControl.InputManager.ActiveDevice.Action4;
                        break;
                }

                down = control.WasPressed;
                pressed = control.IsPressed;
                released = control.WasReleased;
            }
            else
            {
                // For example ButtonNum 3 reads the button named testButton3.
                string buttonName = "testButton" + ButtonNum;
                down = UnityEngine.Input.GetButtonDown(buttonName);
                pressed = UnityEngine.Input.GetButton(buttonName);
                released = UnityEngine.Input.GetButtonUp(buttonName);
            }



            switch (InputEvent)
            {
                case InputEventEnum.Down:
                    GetComponent<Renderer>().material.color = down ? Color : UnityEngine.Color.grey;
                    break;
                case InputEventEnum.Pressed:
                    GetComponent<Renderer>().material.color = pressed ? Color : UnityEngine.Color.grey;
                    break;
                case InputEventEnum.Released:
                    GetComponent<Renderer>().material.color = released ? Color : UnityEngine.Color.grey;
                    break;
            }
        }
    }
}
