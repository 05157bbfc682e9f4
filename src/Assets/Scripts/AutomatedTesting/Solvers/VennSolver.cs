using Assets.Scripts.Components.VennWire;
using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Assets.Scripts.AutomatedTesting.Solvers
{
    /// <summary>
    /// Cuts one Venn wire per call, taking the first uncut wire that the rules say to cut in solve
    /// mode, or say to keep in strike mode.
    /// </summary>
    public class VennSolver : AbstractSolver
    {
        public VennSolver(DefuseBot bot) : base(bot, ComponentTypeEnum.Venn)
        {
        }

        /// <summary>
        /// Venn modules need no wait before the bot starts cutting.
        /// </summary>
        public override bool IsReadyToBeSolved(BombComponent component)
        {
            //All venn modules start snipping without a delay since there's no display or animation to wait for
            return true;
        }

        public override IEnumerator PerformSolveStep(BombComponent component)
        {
            var venn = (VennWireComponent)component;

            //Iterate through each wire and snip it
            foreach (VennSnippableWire wire in venn.Wires)
            {
                //We found a wire. It might be null if there's no wire on that location.
                if (wire != null)
                {

                    //Snip it if we havne't snipped it already and the rules tell us we should
                    if (!wire.Snipped && RuleManager.Instance.VennWireRuleSet.ShouldWireBeSnipped(venn, wire.WireIndex, false))
                    {
                        yield return defuseBot.ChangeToAndSelect(wire.GetComponent<Selectable>());
                        // Cutting one wire per call lets the module state update before the next
                        // decision.
                        break;
                    }
                }
            }

            yield break;
        }

        public override IEnumerator PerformStrikeStep(BombComponent component)
        {
            var venn = (VennWireComponent)component;

            //Iterate through each wire and snip one that should not be cut
            foreach (VennSnippableWire wire in venn.Wires)
            {
                //We found a wire. It might be null if there's no wire on that location.
                if (wire != null)
                {

                    //Snip it if we havne't snipped it already and the rules tell us we shouldn't
                    if (!wire.Snipped && !RuleManager.Instance.VennWireRuleSet.ShouldWireBeSnipped(venn, wire.WireIndex, false))
                    {
                        yield return defuseBot.ChangeToAndSelect(wire.GetComponent<Selectable>());
                        break;
                    }
                }
            }

            yield break;
        }

        /// <summary>
        /// A strike is possible only while at least one uncut wire remains that the rules say not
        /// to cut. Otherwise a strike step would have nothing to cut.
        /// </summary>
        public override bool CanCauseStrike(BombComponent component)
        {
            var venn = (VennWireComponent)component;
            bool canStrikeYet = false;

            //Iterate through each wire and look for one that should not be cut
            foreach (VennSnippableWire wire in venn.Wires)
            {
                //We found a wire. It might be null if there's no wire on that location.
                if (wire != null)
                {

                    //It counts if we havne't snipped it already and the rules tell us we shouldn't
                    if (!wire.Snipped && !RuleManager.Instance.VennWireRuleSet.ShouldWireBeSnipped(venn, wire.WireIndex, false))
                    {
                        canStrikeYet = true;
                        break;
                    }
                }
            }

            return canStrikeYet;
        }
    }
}
