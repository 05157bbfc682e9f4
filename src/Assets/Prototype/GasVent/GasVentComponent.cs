/*
 * Drives a seven-segment readout from keypad buttons. Pressing button n counts the display one
 * step per CountTime toward (n + 1) * 10, and releasing counts it back to 0. Start numbers the
 * read buttons first and the vent buttons after them, so all buttons share one index range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using log4net;
using Timer = BombMission.Utilities.Timer;
using Random = System.Random;

namespace Assets.Prototype.GasVent
{
    public class GasVentComponent : BombComponent, IButtonParent
    {
        protected static ILog Logger = LogManager.GetLogger(typeof (GasVentComponent));

        public KeypadButton[] ReadButtons;
        public KeypadButton[] VentButtons;
        public SevenSegDisplay Readout;
        public float CountTime = .035f;


        protected override void Start()
        {
            base.Start();

            int buttonIndex = 0;
            for (int i = 0; i < ReadButtons.Length; i++)
            {
                ReadButtons[i].ParentComponent = this;
                ReadButtons[i].ButtonIndex = buttonIndex++;
            }

            for (int i = 0; i < VentButtons.Length; i++)
            {
                VentButtons[i].ParentComponent = this;
                VentButtons[i].ButtonIndex = buttonIndex++;
            }

            Readout.On = true;
        }

        public bool ButtonDown(int index)
        {
            // Stopping any running count first means only one count runs at a time, so a new press
            // or release starts from whatever value is showing.
            StopAllCoroutines();
            // For example, index 2 targets 30, which takes about 1.05 s from 0 at the default .035
            // s per step.
            StartCoroutine(CountTo((index + 1) * 10));
            return false;
        }

        protected IEnumerator CountTo(int targetValue)
        {
            while (Readout.DisplayValue != targetValue)
            {
                if (targetValue > Readout.DisplayValue)
                {
                    Readout.DisplayValue++;
                }
                else
                {
                    Readout.DisplayValue--;
                }
                yield return new WaitForSeconds(CountTime);
            }
        }

        public bool ButtonUp(int index)
        {
            StopAllCoroutines();
            StartCoroutine(CountTo(0));
            return false;
        }

        public bool IsLocked()
        {
            // Reports the component as locked once the bomb has detonated.
            return Bomb.HasDetonated;
        }
    }
}
