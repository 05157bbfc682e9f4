using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Assets.Scripts.AutomatedTesting.Solvers
{
    public class NeedyKnobSolver : AbstractSolver
    {
        public NeedyKnobSolver(DefuseBot bot) : base(bot, ComponentTypeEnum.NeedyKnob)
        {

        }

        /// <summary>
        /// Solves the needy knob module by pressing the bot's current selection until the knob's
        /// rotation matches the rule set's solution. For a strike it presses until the rotation no
        /// longer matches. Readiness needs the module running and the knob out of place.
        /// </summary>
        public override bool IsReadyToBeSolved(BombComponent component)
        {
            var stopwatch = (NeedyComponent)component;
            return stopwatch.State == NeedyComponent.NeedyStateEnum.Running && !IsInCorrectPosition(component);
        }

        public override IEnumerator PerformSolveStep(BombComponent component)
        {
            while (!IsInCorrectPosition(component))
            {
                yield return defuseBot.Select();
            }

            yield break;
        }

        public override IEnumerator PerformStrikeStep(BombComponent component)
        {
            while (IsInCorrectPosition(component))
            {
                yield return defuseBot.Select();
            }

            yield break;
        }

        protected bool IsInCorrectPosition(BombComponent component)
        {
            var needyKnobComponent = (NeedyKnobComponent)component;
            // The solution is recomputed on every call, so each iteration of the loops in the
            // steps compares against the rule set's current answer.
            var neededRotation = RuleManager.Instance.NeedyKnobRuleSet.GetSolution(needyKnobComponent);

            return needyKnobComponent.PointingKnob.CurrentRotation == neededRotation;
        }
    }
}
