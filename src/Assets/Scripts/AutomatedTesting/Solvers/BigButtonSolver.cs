using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.AutomatedTesting.Solvers
{
    /// <summary>
    /// Taps the big button, or holds it and lets go when the timer shows the digit that the lit
    /// strip calls for, as the rules say. A strike does the other thing: a tap where a hold is
    /// wanted, or a hold let go at once where a tap is wanted.
    /// </summary>
    public class BigButtonSolver : AbstractSolver
    {
        /// <summary>
        /// Game seconds (at the timer's rate) that the digit must still show after the release, so
        /// the release lands before the display changes.
        /// </summary>
        public const float RELEASE_MARGIN = 0.5f;

        public BigButtonSolver(DefuseBot bot) : base(bot, ComponentTypeEnum.BigButton)
        {

        }

        public override IEnumerator PerformSolveStep(BombComponent component)
        {
            var buttonComponent = (ButtonComponent)component;
            if (!IsRunning(buttonComponent))
            {
                // Nothing to press: let a frame pass so the bot's loop does not spin.
                yield return null;
                yield break;
            }

            Selectable buttonSelectable = buttonComponent.GetComponentInChildren<PressableButton>().GetComponent<Selectable>();
            if (!RuleManager.Instance.ButtonRuleSet.ShouldBeHeld(buttonComponent))
            {
                yield return defuseBot.ChangeToAndSelect(buttonSelectable);
                yield break;
            }

            yield return HoldButton(buttonComponent, buttonSelectable);

            // The strip lights when the hold begins, and its colour gives the digit.
            int releaseDigit = RuleManager.Instance.ButtonRuleSet.GetReleaseDigit(buttonComponent);
            TimerComponent timer = buttonComponent.Bomb.GetTimer();
            while (IsRunning(buttonComponent) &&
                !(ShowsDigit(timer.TimeRemaining, releaseDigit) && ShowsDigit(timer.TimeRemaining - RELEASE_MARGIN * timer.GetRate(), releaseDigit)))
            {
                yield return null;
            }
            yield return defuseBot.ReleaseHeldSelection();
        }

        public override IEnumerator PerformStrikeStep(BombComponent component)
        {
            var buttonComponent = (ButtonComponent)component;
            if (!IsRunning(buttonComponent))
            {
                yield return null;
                yield break;
            }

            Selectable buttonSelectable = buttonComponent.GetComponentInChildren<PressableButton>().GetComponent<Selectable>();
            if (RuleManager.Instance.ButtonRuleSet.ShouldBeHeld(buttonComponent))
            {
                yield return defuseBot.ChangeToAndSelect(buttonSelectable);
            }
            else
            {
                yield return HoldButton(buttonComponent, buttonSelectable);
                yield return defuseBot.ReleaseHeldSelection();
            }
        }

        /// <summary>
        /// Moves to the button and presses it down until the module counts the press as a hold.
        /// </summary>
        protected IEnumerator HoldButton(ButtonComponent buttonComponent, Selectable buttonSelectable)
        {
            yield return defuseBot.ChangeSelectionTo(buttonSelectable.x, buttonSelectable.y);
            yield return defuseBot.SelectAndHold();
            while (IsRunning(buttonComponent) && !buttonComponent.IsHolding)
            {
                yield return null;
            }
        }

        protected bool IsRunning(ButtonComponent buttonComponent)
        {
            return buttonComponent.IsActive && !buttonComponent.IsSolved && buttonComponent.Bomb != null && !buttonComponent.Bomb.HasDetonated;
        }

        /// <summary>
        /// Whether the timer shows the digit in its whole seconds: minutes and seconds from a
        /// minute up, only the seconds below (where the display may show hundredths instead of
        /// minutes).
        /// </summary>
        protected static bool ShowsDigit(float timeRemaining, int digit)
        {
            if (timeRemaining < 0f)
            {
                return false;
            }
            int seconds = Mathf.FloorToInt(timeRemaining);
            string shown = timeRemaining < 60f ? string.Format("{0:00}", seconds) : string.Format("{0:00}{1:00}", seconds / 60, seconds % 60);
            return shown.IndexOf((char)('0' + digit)) >= 0;
        }
    }
}
