using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using System.Collections;
using System.Collections.Generic;

namespace Assets.Scripts.AutomatedTesting.Solvers
{
    /// <summary>
    /// Presses the keypad's buttons in the order the rules give, one per step. A correct press
    /// stays down, so the next button is the first in that order that is still up, and any other
    /// button still up is a wrong one.
    /// </summary>
    public class KeypadSolver : AbstractSolver
    {
        public KeypadSolver(DefuseBot bot) : base(bot, ComponentTypeEnum.Keypad)
        {

        }

        public override IEnumerator PerformSolveStep(BombComponent component)
        {
            var keypad = (KeypadComponent)component;
            KeypadButton nextButton = keypad.IsActive && !keypad.IsSolved ? GetNextButton(keypad) : null;

            if (nextButton != null)
            {
                yield return defuseBot.ChangeToAndSelect(nextButton.GetComponent<Selectable>());
            }
            else
            {
                // Nothing to press: let a frame pass so the bot's loop does not spin.
                yield return null;
            }
        }

        public override IEnumerator PerformStrikeStep(BombComponent component)
        {
            var keypad = (KeypadComponent)component;
            KeypadButton wrongButton = keypad.IsActive && !keypad.IsSolved ? GetWrongButton(keypad) : null;

            if (wrongButton != null)
            {
                yield return defuseBot.ChangeToAndSelect(wrongButton.GetComponent<Selectable>());
            }
            else
            {
                yield return null;
            }
        }

        /// <summary>
        /// A strike is possible while a button other than the next correct one is still up.
        /// </summary>
        public override bool CanCauseStrike(BombComponent component)
        {
            return base.CanCauseStrike(component) && GetWrongButton((KeypadComponent)component) != null;
        }

        /// <summary>
        /// The first button of the rules' order that has not been pressed yet, or null when all
        /// are down.
        /// </summary>
        protected KeypadButton GetNextButton(KeypadComponent keypad)
        {
            KeypadButton[] buttons = keypad.GetComponentsInChildren<KeypadButton>();
            List<int> solution = RuleManager.Instance.KeypadRuleSet.GetSolution(keypad);

            foreach (int buttonIndex in solution)
            {
                foreach (KeypadButton button in buttons)
                {
                    if (button.ButtonIndex == buttonIndex && !button.IsStayingDown)
                    {
                        return button;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A button still up that is not the next correct one, or null when none is left.
        /// </summary>
        protected KeypadButton GetWrongButton(KeypadComponent keypad)
        {
            KeypadButton nextButton = GetNextButton(keypad);

            foreach (KeypadButton button in keypad.GetComponentsInChildren<KeypadButton>())
            {
                if (button != nextButton && !button.IsStayingDown)
                {
                    return button;
                }
            }
            return null;
        }
    }
}
