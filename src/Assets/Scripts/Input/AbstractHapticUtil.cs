using UnityEngine;

namespace Assets.Scripts.Input
{
    /// <summary>
    /// Base for per-platform rumble: Vibrate records a request, HandleVibrate is expected once per
    /// frame to push it to the device, StopVibrate silences it.
    /// </summary>
    public abstract class AbstractHapticUtil
    {
        /// <summary>
        /// < param name="intensityModifier">A modifier to the vibration intensity, a value between 0 (none) and 1 (full).</param>
        /// </summary>
        public abstract void Vibrate(HapticType type, float intensityModifier);
        public abstract void StopVibrate();
        public abstract void HandleVibrate();

        /// <summary>
        ///   Haptic feedback that is meant to affect interaction, such as button presses, etc. Requires distinct methods of
        ///   feedback.
        /// </summary>
        public static bool IsInteractType(HapticType type)
        {
            // Interact types are the ones tied to a direct player input, so callers can treat them
            // differently from grab, break or explosion feedback.
            switch (type)
            {
                case HapticType.SettingsToggle:
                case HapticType.ButtonHold:
                case HapticType.ButtonRelease:
                case HapticType.DossierPress:
                case HapticType.KeypadButton:
                case HapticType.SimonButton:
                case HapticType.WireSnip:
                case HapticType.SpringedSwitch:
                case HapticType.ToggleSwitch:
                case HapticType.BombBinderButton:
                case HapticType.Interaction:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Values are grouped by source; IsInteractType lists members by name, so a new member
        /// counts as non-interact until added there.
        /// </summary>
        public enum HapticType
        {
            // Button Presses
            HoldableSelection,
            InteractiveSelection,

            // Grabbing things
            Grab,
            Interaction,

            // Things going bork
            Breaking,
            BreakEvent,
            Explosion,

            // Haptic Settings Toggle
            SettingsToggle,

            //Button Presses
            ButtonHold,
            ButtonRelease,
            DossierPress,

            //Morse Code Puzzle
            KeypadButton,
            SimonButton,
            
            //Complicated Wires Puzzle
            WireSnip,

            //Venn Puzzle
            SpringedSwitch,
            ToggleSwitch,

            //Y Button on Binder
            BombBinderButton,

            Stamp
        }
    }
}
