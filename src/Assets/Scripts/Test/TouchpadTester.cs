/*
 * Colors this object's renderer red while the chosen input (right mouse button or Escape) is held
 * and green otherwise, checked every frame in Update. A separate logging routine samples Escape
 * key-down, held, key-up and right-mouse states as four-digit groups, starts a new history entry
 * every 150 samples, and prints every entry on each call.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Test
{
    using Input = UnityEngine.Input;

    public class TouchpadTester : MonoBehaviour
    {
        public enum InputTypeEnum
        {
            Mouse1,
            Escape
        }

        public InputTypeEnum InputType;

        protected int count;
        protected List<StringBuilder> history = new List<StringBuilder>();
        private void Update()
        {
            switch (InputType)
            {
                case InputTypeEnum.Mouse1:
                    // Reading Renderer.material gives this renderer its own material instance, so
                    // the color change does not affect other objects sharing the material.
                    GetComponent<Renderer>().material.color = Input.GetMouseButton(1) ? Color.red : Color.green;
                    break;
                case InputTypeEnum.Escape:
                    GetComponent<Renderer>().material.color = Input.GetKey(KeyCode.Escape) ? Color.red : Color.green;
                    break;
            }
        }

        private void DoVerboseLogging()
        {
            bool gkd = Input.GetKeyDown(KeyCode.Escape);
            bool gk = Input.GetKey(KeyCode.Escape);
            bool gku = Input.GetKeyUp(KeyCode.Escape);
            bool mouse = Input.GetMouseButton(1);
            // The empty-history check creates the first builder. After that, count reaching 150
            // starts a fresh builder, so each entry holds at most 150 groups.
            if (count == 150 || history.Count == 0)
            {
                count = 0;
                history.Add(new StringBuilder());
            }
            var sb = history[history.Count - 1];
            sb.Append(gkd ? "1" : "0");
            sb.Append(gk ? "1" : "0");
            sb.Append(gku ? "1" : "0");
            sb.Append(mouse ? "1" : "0");
            sb.Append(", ");
            count++;
            for (int i = 0; i < history.Count; i++)
            {
                // The whole history is logged on every call, so log volume grows with the number
                // of entries.
                Debug.Log($"Entry {i+1} of {history.Count}: {history[i]}");
            }
        }
    }
}
