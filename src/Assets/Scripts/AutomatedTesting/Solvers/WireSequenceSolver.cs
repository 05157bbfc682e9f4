using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using System.Collections;
using UnityEngine.UI;

namespace Assets.Scripts.AutomatedTesting.Solvers
{
    /// <summary>
    /// Works one page of wires at a time. It cuts wires that the rules allow and pages down when
    /// none are left to cut.
    /// </summary>
    public class WireSequenceSolver : AbstractSolver
    {
        public WireSequenceSolver(DefuseBot bot) : base(bot, ComponentTypeEnum.WireSequence)
        {

        }

        public override bool IsReadyToBeSolved(BombComponent component)
        {
            WireSequenceComponent wireSequence = (WireSequenceComponent)component;
            var selectable = wireSequence.GetComponent<Selectable>();

            int numWires = 0;
            foreach (Selectable child in selectable.Children)
            {
                if (child != null)
                {
                    numWires += 1;
                }
            }
            // The module is ready while it is not changing page, and either the page is valid or
            // more than two child selectables exist.
            bool ready = wireSequence.IsActive && !wireSequence.IsChangingPage && (wireSequence.CurrentPage.IsValid() || numWires > 2);
            return ready;
        }

        public override IEnumerator PerformSolveStep(BombComponent component)
        {
            WireSequenceComponent wireSequence = (WireSequenceComponent)component;
            //Arbitrarly we want to page forward through the terminalds we haven't visited
            if (wireSequence.CurrentPage.IsValid())
            {
                yield return defuseBot.ChangeToAndSelect(wireSequence.DownButton);
            }

            //We don't currently know what's on this page, so we need to cut the wires if we know it's safe
            else
            {
                //This mess just iterates through the children, ripping out the wire game object component, then searching
                //the current page's wire list for it's corresponding wire color and number. Since the non-valid pages
                //have preset values it's safe to loop in order to find that link. Sick, we know now if we have to cut it.
                foreach (Selectable child in wireSequence.GetComponent<Selectable>().Children)
                {
                    bool foundWireToSnip = false;
                    // Up and Down are children of the module selectable too, so they must be
                    // excluded from the wire search.
                    if (child != null && child != wireSequence.UpButton && child != wireSequence.DownButton)
                    {
                        WireSequenceWire wire = child.GetComponent<WireSequenceWire>();
                        if (!wire.Snipped)
                        {
                            foreach (WireSequenceComponent.WireConfiguration config in wireSequence.CurrentPage.WireSequence)
                            {
                                //Found it!
                                if (config.Wire == wire)
                                {
                                    //It should be snipped
                                    if (RuleManager.Instance.WireSequenceRuleSet.ShouldBeSnipped(config.Color, config.Number, config.To))
                                    {
                                        yield return defuseBot.ChangeToAndSelect(child);
                                        foundWireToSnip = true;
                                    }
                                    //already found it, no need to keep on iterating
                                    break;
                                }
                            }
                        }
                    }

                    // At most one wire is cut per call. The outer loop stops after the first cut.
                    if (foundWireToSnip)
                    {
                        break;
                    }
                }
            }

            yield break;
        }

        public override IEnumerator PerformStrikeStep(BombComponent component)
        {
            WireSequenceComponent wireSequence = (WireSequenceComponent)component;
            // The strike step reverses the page test of the solve step and cuts a wire the rules
            // say to keep.
            if (!wireSequence.CurrentPage.IsValid())
            {
                yield return defuseBot.ChangeToAndSelect(wireSequence.DownButton);
            }
            else
            {
                //This mess just iterates through the children, ripping out the wire game object component, then searching
                //the current page's wire list for it's corresponding wire color and number. Since the non-valid pages
                //have preset values it's safe to loop in order to find that link. Sick, we know now if we have to cut it.
                foreach (Selectable child in wireSequence.GetComponent<Selectable>().Children)
                {
                    bool foundWireToSnip = false;

                    if (child != null && child != wireSequence.UpButton && child != wireSequence.DownButton)
                    {
                        WireSequenceWire wire = child.GetComponent<WireSequenceWire>();
                        if (!wire.Snipped)
                        {
                            foreach (WireSequenceComponent.WireConfiguration config in wireSequence.CurrentPage.WireSequence)
                            {
                                //Found it!
                                if (config.Wire == wire)
                                {
                                    //It should not be snipped, so snip it
                                    if (!RuleManager.Instance.WireSequenceRuleSet.ShouldBeSnipped(config.Color, config.Number, config.To))
                                    {
                                        yield return defuseBot.ChangeToAndSelect(child);
                                        foundWireToSnip = true;
                                    }
                                    //already found it no need to keep on iterating
                                    break;
                                }
                            }
                        }
                    }

                    if (foundWireToSnip)
                    {
                        break;
                    }
                }
            }


            yield break;
        }
    }
}
