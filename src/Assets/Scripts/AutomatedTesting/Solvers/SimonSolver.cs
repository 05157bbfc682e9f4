/*
 * Presses Simon buttons for the bot while the module is active. The solve step asks the component
 * for the next index to press and selects that button. The strike step selects a different button.
 * CanBeInterrupted is overridden to report false for this module.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.AutomatedTesting.Solvers
{
    public class SimonSolver : AbstractSolver
    {
        public SimonSolver(DefuseBot bot) : base(bot, ComponentTypeEnum.Simon)
        {

        }

        public override bool IsReadyToBeSolved(BombComponent component)
        {
            return component.IsActive;
        }

        public override bool CanBeInterrupted()
        {
            return false;
        }

        public override IEnumerator PerformSolveStep(BombComponent component)
        {
            var simon = (SimonComponent)component;
            if (simon.IsActive)
            {
                int correctIndex = simon.GetNextIndexToPress();
                Selectable desiredSelectable = simon.buttons[correctIndex].GetComponent<Selectable>();

                yield return defuseBot.ChangeToAndSelect(desiredSelectable);
            }
            yield break;
        }

        public override IEnumerator PerformStrikeStep(BombComponent component)
        {
            var simon = (SimonComponent)component;
            if (simon.IsActive)
            {
                int correctIndex = simon.GetNextIndexToPress();
                int incorrectIndex = correctIndex;
                //Pick a random wrong solution
                incorrectIndex += Random.Range(1, 4);

                //if the result is out of range then start counting from the beginning of the array
                if (incorrectIndex > 3)
                {
                    // Random.Range(1, 4) gives 1 to 3, so for a next index in 0..3 the wrapped
                    // result is always another button. For example, index 3 plus 2 is 5, minus 4
                    // gives 1.
                    incorrectIndex -= 4;
                }

                Selectable desiredSelectable = simon.buttons[incorrectIndex].GetComponent<Selectable>();

                yield return defuseBot.ChangeToAndSelect(desiredSelectable);
            }
            yield break;
        }
    }
}
