using System.Collections.Generic;
using BombGame;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// Big button rules: by colour and word, whether to hold the button rather than tap it; by
    /// strip colour, the digit the timer must show when a held button is let go.
    /// </summary>
    public class ButtonRuleSet : AbstractRuleSet
    {
        public Dictionary<ButtonColor, Dictionary<ButtonInstruction, bool>> HoldRules = new Dictionary<ButtonColor, Dictionary<ButtonInstruction, bool>>();

        public Dictionary<BigButtonLEDColor, int> ReleaseDigits = new Dictionary<BigButtonLEDColor, int>();

        public bool ShouldBeHeld(ButtonComponent button)
        {
            return HoldRules[button.ButtonColor][button.ButtonInstruction];
        }

        /// <summary>
        /// The digit for the strip now lit; it lights once the button is held.
        /// </summary>
        public int GetReleaseDigit(ButtonComponent button)
        {
            return ReleaseDigits[button.IndicatorColor];
        }
    }
}
