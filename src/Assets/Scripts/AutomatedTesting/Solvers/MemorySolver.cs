/*
 * Drives the bot through Memory modules. When the module is active and accepting input, the memory
 * rule set runs the current stage's rule list to get the correct button index, and the bot moves
 * to and presses that button's Selectable. The strike step works out the same correct index but
 * presses a different button. Both steps do nothing if the module is inactive or its input is
 * invalid.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Assets.Scripts.AutomatedTesting.Solvers
{
    public class MemorySolver : AbstractSolver
    {
        public MemorySolver(DefuseBot bot) : base(bot, ComponentTypeEnum.Memory)
        {

        }

        public override bool IsReadyToBeSolved(BombComponent component)
        {
            var stopwatch = (MemoryComponent)component;

            return stopwatch.IsActive && stopwatch.IsInputValid;
        }

        public override IEnumerator PerformSolveStep(BombComponent component)
        {
            var memory = (MemoryComponent)component;

            if (memory.IsActive && memory.IsInputValid)
            {
                List<Rule> rules = RuleManager.Instance.MemoryRuleSet.RulesDictionary[memory.CurrentStage];

                int correctIndex = RuleManager.Instance.MemoryRuleSet.ExecuteRuleList(component, rules);
                Selectable desiredSelectable = memory.Buttons[correctIndex].GetComponent<Selectable>();

                yield return defuseBot.ChangeToAndSelect(desiredSelectable);
            }
            yield break;
        }

        public override IEnumerator PerformStrikeStep(BombComponent component)
        {
            var memory = (MemoryComponent)component;

            if (memory.IsActive && memory.IsInputValid)
            {
                List<Rule> rules = RuleManager.Instance.MemoryRuleSet.RulesDictionary[memory.CurrentStage];

                //pick the correct solution so we can choose a wrong one
                int correctIndex = RuleManager.Instance.MemoryRuleSet.ExecuteRuleList(component, rules);
                int incorrectIndex = correctIndex;
                //Pick a random wrong solution
                incorrectIndex += UnityEngine.Random.Range(1, 4);

                //if the result is out of range then start counting from the beginning of the array
                if (incorrectIndex > 3)
                {
                    // Unity's integer Random.Range(1, 4) returns 1, 2 or 3, so the offset never
                    // lands back on the correct button. Wrapping by 4 keeps a 0..3 index in range:
                    // a correct index of 2 plus 3 gives 5, which wraps to 1.
                    incorrectIndex -= 4;
                }

                Selectable desiredSelectable = memory.Buttons[incorrectIndex].GetComponent<Selectable>();

                yield return defuseBot.ChangeToAndSelect(desiredSelectable);
            }
            yield break;
        }
    }
}
