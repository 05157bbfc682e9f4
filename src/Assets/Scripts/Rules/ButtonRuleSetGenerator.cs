using System;
using System.Collections.Generic;
using BombGame;

namespace Assets.Scripts.Rules
{
    /// <summary>
    /// A random hold or tap for each colour and word, and a random digit from 1 to 5 for each
    /// strip colour.
    /// </summary>
    public class ButtonRuleSetGenerator : AbstractRuleSetGenerator
    {
        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            ButtonRuleSet rules = new ButtonRuleSet();
            foreach (ButtonColor color in Enum.GetValues(typeof(ButtonColor)))
            {
                Dictionary<ButtonInstruction, bool> byInstruction = new Dictionary<ButtonInstruction, bool>();
                foreach (ButtonInstruction instruction in Enum.GetValues(typeof(ButtonInstruction)))
                {
                    byInstruction.Add(instruction, rand.Next(0, 2) == 1);
                }
                rules.HoldRules.Add(color, byInstruction);
            }
            foreach (BigButtonLEDColor strip in Enum.GetValues(typeof(BigButtonLEDColor)))
            {
                rules.ReleaseDigits.Add(strip, rand.Next(1, 6));
            }
            return rules;
        }
    }
}
