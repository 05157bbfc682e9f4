/*
 * Handles the needy capacitor module. It counts as ready once its timer drops below 20 seconds.
 * Solving calls the bot's SelectAndHold until TimeRemaining is no longer below CountdownTime, then
 * releases the hold. The strike step yields once and does nothing.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Assets.Scripts.AutomatedTesting.Solvers
{
    public class NeedyDischargeSolver : AbstractSolver
    {
        public const float NEEDY_START_DISCHARGING_TIME_LEFT = 20.0f;

        public NeedyDischargeSolver(DefuseBot bot) : base(bot, ComponentTypeEnum.NeedyCapacitor)
        {

        }

        public override bool IsReadyToBeSolved(BombComponent component)
        {
            var discharge = (NeedyComponent)component;

            return discharge.TimeRemaining < NEEDY_START_DISCHARGING_TIME_LEFT;
        }

        public override IEnumerator PerformSolveStep(BombComponent component)
        {
            var dischargeComponent = (NeedyDischargeComponent)component;

            while (dischargeComponent.TimeRemaining < dischargeComponent.CountdownTime)
            {
                yield return defuseBot.SelectAndHold();
            }

            yield return defuseBot.ReleaseHeldSelection();
        }

        public override IEnumerator PerformStrikeStep(BombComponent component)
        {
            yield return null;
        }
    }
}
