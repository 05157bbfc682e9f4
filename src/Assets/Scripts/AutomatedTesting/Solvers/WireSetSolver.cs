using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using System.Collections;
using UnityEngine.UI;

namespace Assets.Scripts.AutomatedTesting.Solvers
{
    /// <summary>
    /// Cuts the single wire named by the rules, or any other uncut wire to cause a strike.
    /// </summary>
    public class WireSetSolver : AbstractSolver
    {
        public WireSetSolver(DefuseBot bot) : base(bot, ComponentTypeEnum.Wires)
        {

        }

        public override bool IsReadyToBeSolved(BombComponent component)
        {
            //All wires sets start snipping without a delay since there's no display or animation to wait for
            return true;
        }

        public override IEnumerator PerformSolveStep(BombComponent component)
        {
            WireSetComponent wireComponent = (WireSetComponent)component;

            //Iterate through each wire and snip it
            int correctIndex = RuleManager.Instance.WireRuleSet.GetSolutionIndex(wireComponent);
            // Wires are matched by WireIndex rather than list position, because the solution is
            // given as a wire index.
            foreach (SnippableWire wire in wireComponent.wires)
            {
                //we found the right wire
                if (wire.WireIndex == correctIndex)
                {
                    yield return defuseBot.ChangeToAndSelect(wire.GetComponent<Selectable>());
                    break;
                }
            }

            yield break;
        }

        public override IEnumerator PerformStrikeStep(BombComponent component)
        {
            WireSetComponent wireComponent = (WireSetComponent)component;

            //Iterate through each wire and snip it
            int correctIndex = RuleManager.Instance.WireRuleSet.GetSolutionIndex(wireComponent);
            foreach (SnippableWire wire in wireComponent.wires)
            {
                //we found a wrong wire
                if (wire.WireIndex != correctIndex && !wire.Snipped)
                {
                    yield return defuseBot.ChangeToAndSelect(wire.GetComponent<Selectable>());
                    break;
                }
            }

            yield break;
        }

        /// <summary>
        /// A strike is possible while any uncut wire other than the solution remains.
        /// </summary>
        public override bool CanCauseStrike(BombComponent component)
        {
            WireSetComponent wireComponent = (WireSetComponent)component;
            int correctIndex = RuleManager.Instance.WireRuleSet.GetSolutionIndex(wireComponent);
            bool canStrikeYet = false;

            //Iterate through each wire and look for one that should not be cut
            foreach (SnippableWire wire in wireComponent.wires)
            {
                //we found a wrong wire
                if (wire.WireIndex != correctIndex && !wire.Snipped)
                {
                    canStrikeYet = true;
                }
            }
            return canStrikeYet;
        }
    }
}
