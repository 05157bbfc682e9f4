/*
 * Records, frame by frame, how one test button reads during a session that begins with a
 * deliberately stalled frame. While idle, Update only waits for testButton2; StartTest then arms
 * the session, the next Update spins DoLongFrame, and every active frame appends the time plus
 * pressed/held/released bits to a shared StringBuilder. EndTest writes that log out once input has
 * been silent for enough consecutive frames. The static useInControl switch picks InControl or
 * Unity's named-button API, and InputCube reads the same switch.
 */
using UnityEngine;
using System.Text;

namespace Assets.Scripts.Test
{
    public class InputBufferTester : MonoBehaviour
    {
        /// <summary>
        /// Switches Update between waiting for testButton2 and sampling the button; StartTest sets
        /// it and EndTest clears it.
        /// </summary>
        protected bool isTestActive;
        /// <summary>
        /// Created fresh in StartTest, so it is null until the first test begins; every sample line
        /// and event line of a test lands here.
        /// </summary>
        protected StringBuilder log;

        /// <summary>
        /// Counts consecutive frames in which all three flags were false; any input sets it back to
        /// zero.
        /// </summary>
        protected int numFramesNoInput;

        /// <summary>
        /// Set in StartTest and cleared right after the stall, so each test stalls once, on its
        /// first active Update.
        /// </summary>
        protected bool shouldDoLongFrame;
        protected bool resetInputAxesAfterLongFrame;

        public static bool useInControl;

        private void Update()
        {
            if (isTestActive)
            {
                if (shouldDoLongFrame)
                {
                    // This should cause subsequent GetButton calls to ignore presses/holds that started before this. False positives.
                    DoLongFrame();
                    shouldDoLongFrame = false;

                    // ResetInputAxes runs after the stall but before this frame's button reads, so
                    // the reads below already see its effect.
                    if (resetInputAxesAfterLongFrame)
                    {
                        log.AppendLine(Time.realtimeSinceStartup + ": ResetInputAxes()");
                        UnityEngine.Input.ResetInputAxes();
                    }
                }

                float time = Time.realtimeSinceStartup;

                bool pressed = false;
                bool held = false;
                bool released = false;

                if (useInControl)
                {
                    pressed = InControl.InputManager.ActiveDevice.Action1.WasPressed;
                    held = InControl.InputManager.ActiveDevice.Action1.IsPressed;
                    released = InControl.InputManager.ActiveDevice.Action1.WasReleased;
                }
                else
                {
                    string buttonName = "testButton1";
                    pressed = UnityEngine.Input.GetButtonDown(buttonName);
                    held = UnityEngine.Input.GetButton(buttonName);
                    released = UnityEngine.Input.GetButtonUp(buttonName);
                }

                // Each line reads like "12.34: 110", digits in pressed, held, released order; a
                // press frame shows 110, a held frame 010 and the release frame 001.
                log.Append(time + ": ");
                log.Append(pressed ? "1" : "0");
                log.Append(held ? "1" : "0");
                log.Append(released ? "1" : "0");
                log.Append("\n");

                // Debounce.
                if (!pressed && !held && !released)
                {
                    numFramesNoInput++;

                    // The count must exceed 10, so the test ends on the eleventh silent frame in a
                    // row; input after ten silent frames restarts the count.
                    if (numFramesNoInput > 10)
                    {
                        EndTest();
                    }
                }
                else
                {
                    numFramesNoInput = 0;
                }
            }
            else
            {
                if (UnityEngine.Input.GetButtonDown("testButton2"))
                {
                    StartTest();
                }
            }
        }

        [ContextMenu("Start Test")]
        protected void StartTest()
        {
            // Green marks a running test and EndTest restores grey; this object needs a Renderer.
            GetComponent<Renderer>().material.color = Color.green;
            float time = Time.realtimeSinceStartup;
            isTestActive = true;
            shouldDoLongFrame = true;
            numFramesNoInput = 0;
            log = new StringBuilder();
            log.AppendLine(string.Format("Test started: {0} ({1})", time, useInControl ? "InControl" : "Unity"));
        }

        protected void EndTest()
        {
            float time = Time.realtimeSinceStartup;
            isTestActive = false;
            log.AppendLine("Test complete: " + time);
            Debug.Log(log);
            GetComponent<Renderer>().material.color = Color.grey;
        }

        protected void DoLongFrame()
        {
            // Just do a bunch of loops. Should take a little while.
            for (int i = 0; i < 1000000000; i++)
            {
                int counter = i + 2;
                counter = counter + 1;
                counter -= 1;
            }

            float time = Time.realtimeSinceStartup;
            log.AppendLine("Long frame completed: " + time);
        }
    }
}
