using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using System.Collections;
using UnityEngine.UI;

namespace Assets.Scripts.AutomatedTesting.Solvers
{
    /// <summary>
    /// Moves the frequency dial one notch per call toward the chosen frequency, and transmits only
    /// when the dial index matches it.
    /// </summary>
    public class MorseCodeSolver : AbstractSolver
    {
        public MorseCodeSolver(DefuseBot bot) : base(bot, ComponentTypeEnum.Morse)
        {

        }

        public override bool IsReadyToBeSolved(BombComponent component)
        {
            return component.IsActive;
        }

        public override IEnumerator PerformSolveStep(BombComponent component)
        {
            var morse = (MorseCodeComponent)component;

            if (IsReadyToBeSolved(morse))
            {
                //Look over the possible solution set
                for (int i = 0; i < RuleManager.Instance.MorseCodeRuleSet.ValidFrequencies.Count; i++)
                {
                    //If we found the solution
                    if (morse.ChosenFrequency == RuleManager.Instance.MorseCodeRuleSet.ValidFrequencies[i])
                    {
                        //It is also currently at the correct spot on the dial
                        if (morse.CurrentFrequencyIndex == i)
                        {
                            yield return defuseBot.ChangeToAndSelect(morse.TransmitButton.GetComponent<Selectable>());
                        }

                        //current index is too low, crank it up
                        else if (morse.CurrentFrequencyIndex < i)
                        {
                            yield return defuseBot.ChangeToAndSelect(morse.UpButton.GetComponent<Selectable>());
                        }

                        //Current index is too high, lower it.
                        else
                        {
                            yield return defuseBot.ChangeToAndSelect(morse.DownButton.GetComponent<Selectable>());
                        }
                        // Only one button is pressed per call, so the caller must call again until
                        // the transmit happens.
                        break;
                    }
                }
            }
            yield break;
        }

        public override IEnumerator PerformStrikeStep(BombComponent component)
        {
            var morse = (MorseCodeComponent)component;

            if (IsReadyToBeSolved(morse))
            {
                for (int i = 0; i < RuleManager.Instance.MorseCodeRuleSet.ValidFrequencies.Count; i++)
                {
                    //If we found the solution
                    if (morse.ChosenFrequency == RuleManager.Instance.MorseCodeRuleSet.ValidFrequencies[i])
                    {
                        //The current index isn't the correct one
                        if (morse.CurrentFrequencyIndex != i)
                        {
                            //Transmit on the wrong frequency
                            yield return defuseBot.ChangeToAndSelect(morse.TransmitButton.GetComponent<Selectable>());
                        }

                        //On a special case that we're at the start of the selection list
                        else if (i == 0)
                        {
                            //Just cycle up instead of down
                            yield return defuseBot.ChangeToAndSelect(morse.UpButton.GetComponent<Selectable>());
                        }

                        //We're at the correct spot on the dial, force a slip-up
                        else
                        {
                            yield return defuseBot.ChangeToAndSelect(morse.DownButton.GetComponent<Selectable>());
                        }
                        break;
                    }
                }
            }
            yield break;
        }
    }
}
