/*
 * Plays the Who's on First module. It is ready when it is active, the buttons have emerged and the
 * display term index is not negative. The solve step presses the first button, in array order,
 * that the rule set's ButtonPushed accepts for the current display. The strike step presses the
 * first button it rejects. If no button qualifies, the step ends without input.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Assets.Scripts.AutomatedTesting.Solvers
{
    public class WhosOnFirstSolver : AbstractSolver
    {
        public WhosOnFirstSolver(DefuseBot bot) : base(bot, ComponentTypeEnum.WhosOnFirst)
        {

        }

        public override bool IsReadyToBeSolved(BombComponent component)
        {
            WhosOnFirstComponent whosOnFirst = (WhosOnFirstComponent)component;
            bool ready = whosOnFirst.IsActive && whosOnFirst.ButtonsEmerged && whosOnFirst.CurrentDisplayTermIndex >= 0;
            return ready;
        }

        public override IEnumerator PerformSolveStep(BombComponent component)
        {
            WhosOnFirstComponent whosOnFirst = (WhosOnFirstComponent)component;
            // This rechecks emergence and the display index but not IsActive.
            if (whosOnFirst.ButtonsEmerged && whosOnFirst.CurrentDisplayTermIndex >= 0)
            {
                for (int i = 0; i < whosOnFirst.Buttons.Length; i++)
                {
                    // ButtonPushed is asked about each index in turn. The break after the press
                    // means one step presses at most one button.
                    if (RuleManager.Instance.WhosOnFirstRuleSet.ButtonPushed(whosOnFirst, i))
                    {
                        Selectable desiredSelectable = whosOnFirst.Buttons[i].GetComponent<Selectable>();

                        yield return defuseBot.ChangeToAndSelect(desiredSelectable);
                        break;
                    }
                }
            }
            yield break;
        }

        public override IEnumerator PerformStrikeStep(BombComponent component)
        {
            WhosOnFirstComponent whosOnFirst = (WhosOnFirstComponent)component;
            if (whosOnFirst.ButtonsEmerged && whosOnFirst.CurrentDisplayTermIndex >= 0)
            {
                for (int i = 0; i < whosOnFirst.Buttons.Length; i++)
                {
                    // Any button the rules would not accept counts as wrong, so the first such
                    // index is chosen.
                    if (!RuleManager.Instance.WhosOnFirstRuleSet.ButtonPushed(whosOnFirst, i))
                    {
                        Selectable desiredSelectable = whosOnFirst.Buttons[i].GetComponent<Selectable>();

                        yield return defuseBot.ChangeToAndSelect(desiredSelectable);
                        break;
                    }
                }
            }
            yield break;
        }
    }
}
