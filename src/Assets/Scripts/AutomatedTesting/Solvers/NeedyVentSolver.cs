/*
 * Answers the needy vent module's question. The module is ready while it is running. The solve
 * step presses Yes for VENT and No for DETONATE, and the strike step presses the opposite button.
 * Any other question value ends either step without a press.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using System.Collections;
using UnityEngine.UI;

namespace Assets.Scripts.AutomatedTesting.Solvers
{
    public class NeedyVentSolver : AbstractSolver
    {
        public NeedyVentSolver(DefuseBot bot) : base(bot, ComponentTypeEnum.NeedyVentGas)
        {

        }

        public override bool IsReadyToBeSolved(BombComponent component)
        {
            var ventComponent = (NeedyVentComponent)component;
            // The cast is used only to read State; a module in any other needy state is not ready.
            return ventComponent.State == NeedyComponent.NeedyStateEnum.Running;
        }

        public override IEnumerator PerformSolveStep(BombComponent component)
        {
            var ventComponent = (NeedyVentComponent)component;
            switch (ventComponent.Question)
            {
                // The VENT question is answered with Yes, and the DETONATE question is answered with
                // No.
                case NeedyVentComponent.QuestionEnum.VENT:
                    yield return defuseBot.ChangeToAndSelect(ventComponent.YesButton.GetComponent<Selectable>());
                    break;
                case NeedyVentComponent.QuestionEnum.DETONATE:
                    yield return defuseBot.ChangeToAndSelect(ventComponent.NoButton.GetComponent<Selectable>());
                    break;
                default:
                    yield break;
            }
            yield break;
        }

        public override IEnumerator PerformStrikeStep(BombComponent component)
        {
            var ventComponent = (NeedyVentComponent)component;
            switch (ventComponent.Question)
            {
                // Each case presses the button the solve step avoids, so a running module showing
                // VENT or DETONATE gets the wrong answer.
                case NeedyVentComponent.QuestionEnum.VENT:
                    yield return defuseBot.ChangeToAndSelect(ventComponent.NoButton.GetComponent<Selectable>());
                    break;
                case NeedyVentComponent.QuestionEnum.DETONATE:
                    yield return defuseBot.ChangeToAndSelect(ventComponent.YesButton.GetComponent<Selectable>());
                    break;
                default:
                    yield break;
            }
            yield break;
        }
    }
}
