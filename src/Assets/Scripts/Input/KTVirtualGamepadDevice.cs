/*
 * Turns queued virtual button presses into per-tick InControl control states, so other code can
 * drive player actions without physical hardware. DoAction and ClearAction map a PlayerAction to
 * the control of its first device binding. They then push values into that control's queue or hold
 * flag. Each Update takes one value per control. GetNextInput prefers queued values, falls back to
 * the hold flag, and otherwise reports released. The right stick's left and right controls are
 * folded into one x-axis value before the other controls are written and the tick is committed.
 */
using System.Collections.Generic;
using UnityEngine;
using InControl;

namespace Assets.Scripts.Input
{
    public class KTVirtualGamepadDevice : InputDevice
    {
        protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(KTVirtualGamepadDevice));

        /// <summary>
        /// One queue of pending pressed/released states per registered control. Update dequeues at
        /// most one entry per control per tick, so a queued tap lasts exactly one tick pressed and
        /// one tick released.
        /// </summary>
        protected Dictionary<InputControlType, Queue<bool>> buttonInputQueues;
        /// <summary>
        /// Sticky pressed flag per control, reported only once that control's queue is empty. Only
        /// ClearAction sets it back to false.
        /// </summary>
        protected Dictionary<InputControlType, bool> buttonInputHolds;

        public KTVirtualGamepadDevice()
            : base("KT Virtual Gamepad")
        {
            this.buttonInputQueues = new Dictionary<InputControlType, Queue<bool>>();
            this.buttonInputHolds = new Dictionary<InputControlType, bool>();
            this.AddControlAndQueue(InputControlType.DPadLeft,         "DPad Left");
            this.AddControlAndQueue(InputControlType.DPadRight,        "DPad Right");
            this.AddControlAndQueue(InputControlType.DPadUp,           "DPad Up");
            this.AddControlAndQueue(InputControlType.DPadDown,         "DPad Down");
            this.AddControlAndQueue(InputControlType.RightStickLeft,   "RightStick Left");
            this.AddControlAndQueue(InputControlType.RightStickRight,  "RightStick Right");
            this.AddControlAndQueue(InputControlType.RightStickUp,     "RightStick Up");
            this.AddControlAndQueue(InputControlType.RightStickDown,   "RightStick Down");
            this.AddControlAndQueue(InputControlType.Action1,       "A");
            this.AddControlAndQueue(InputControlType.Action2,       "B");
        }

        /// <summary>
        /// Registers the control with InControl and creates its queue and hold entry together, so
        /// every queue key also has a hold entry. Adding the same control twice throws from
        /// Dictionary.Add.
        /// </summary>
        protected void AddControlAndQueue(InputControlType controlType, string name)
        {
            this.AddControl(controlType, name);
            this.buttonInputQueues.Add(controlType, new Queue<bool>());
            this.buttonInputHolds.Add(controlType, false);
        }

        public override void Update(ulong updateTick, float deltaTime)
        {
            // we need to handle the right stick separately
            // because we need to do it on one axes, and so we need two buttons
            // one for left, and one for right
            int leftInput = this.GetNextInput(InputControlType.RightStickLeft)  ? 1 : 0;
            int rightInput = this.GetNextInput(InputControlType.RightStickRight) ? 1 : 0;
            // Both directions pressed in the same tick cancel to 0; left alone gives -1 on x.
            int rightStickInputAmt = rightInput - leftInput;
            Vector2 rightStickInput = new Vector2(rightStickInputAmt, 0);
            this.UpdateRightStickWithValue(rightStickInput, updateTick, deltaTime);
            
            // then, update all our buttons
            foreach (InputControlType key in this.buttonInputQueues.Keys)
            {
                // The four right stick controls are skipped because the stick is written as an
                // axis above. Left and Right were already dequeued there, and reading them again
                // would consume a second value in the same tick.
                if(key != InputControlType.RightStickLeft && key != InputControlType.RightStickRight && 
                    key != InputControlType.RightStickUp && key != InputControlType.RightStickDown)
                {
                    this.UpdateWithState(key, this.GetNextInput(key), updateTick, deltaTime);
                }
            }

            // Commit comes after every stick and button update, so all values written this tick
            // become the device's state together.
            this.Commit(updateTick, deltaTime);
        }

        /// <summary>
        /// Example: after a tap the queue holds true then false, so successive calls return true,
        /// then false. Once the queue is empty they return false, or true if a hold is active.
        /// </summary>
        protected bool GetNextInput(InputControlType controlType)
        {
            Queue<bool> buttonInput = this.buttonInputQueues[controlType];
            if (buttonInput.Count > 0)
            {
                return buttonInput.Dequeue();
            }
            else if(this.buttonInputHolds[controlType])
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Only the first binding is used, and it must be a device binding. A tap enqueues true
        /// then false. A hold enqueues true and sets the hold flag, so the control stays pressed
        /// until ClearAction. An unknown control or a non-device binding is only logged.
        /// </summary>
        public void DoAction(PlayerAction action, bool hold)
        {
            if(action.Bindings.Count > 0 && action.Bindings[0].BindingSourceType == BindingSourceType.DeviceBindingSource)
            {
                DeviceBindingSource binding = (DeviceBindingSource)action.Bindings[0];

                if(this.buttonInputQueues.ContainsKey(binding.Control))
                {
                    this.buttonInputQueues[binding.Control].Enqueue(true);
                    if( hold )
                    {
                        this.buttonInputHolds[binding.Control] = hold;
                    }
                    else
                    {
                        this.buttonInputQueues[binding.Control].Enqueue(false);
                    }
                }
                else
                {
                    logger.ErrorFormat("No control configured for {0}", binding.Control);
                }
            }
            else 
            {
                logger.ErrorFormat("No device binding for action: {0}", action.Name);
            }
        }

        /// <summary>
        /// Drops all pending values and the hold flag for the action's control, so the control
        /// reads released from the next tick on. Actions without a matching device binding are
        /// ignored without logging.
        /// </summary>
        public void ClearAction(PlayerAction action)
        {
            if(action.Bindings.Count > 0 && action.Bindings[0].BindingSourceType == BindingSourceType.DeviceBindingSource)
            {
                DeviceBindingSource binding = (DeviceBindingSource)action.Bindings[0];
                if(this.buttonInputQueues.ContainsKey(binding.Control))
                {
                    this.buttonInputQueues[binding.Control].Clear();
                    this.buttonInputHolds[binding.Control] = false;
                }
            }
        }

    }
}
