// Stand-in for InControl.UnityKeyCodeSource (a profile control read from engine key codes).
using UnityEngine;

namespace InControl
{
    public class UnityKeyCodeSource : InputControlSource
    {
        private readonly KeyCode[] keyCodeList;

        public UnityKeyCodeSource(params KeyCode[] keyCodeList)
        {
            this.keyCodeList = keyCodeList;
        }

        public float GetValue(InputDevice inputDevice)
        {
            return GetState(inputDevice) ? 1f : 0f;
        }

        public bool GetState(InputDevice inputDevice)
        {
            foreach (KeyCode keyCode in keyCodeList)
            {
                if (UnityEngine.Input.GetKey(keyCode))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
