/*
 * Works the password module one pass at a time. It is ready once the first spinner has options.
 * Each solve step presses the down button on every spinner whose letter differs from the correct
 * word, and submits only when no spinner needed a change. The strike step presses down on every
 * spinner that already shows its correct letter, then submits regardless.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Rules;
using System.Collections;
using UnityEngine.UI;

namespace Assets.Scripts.AutomatedTesting.Solvers
{
    public class PasswordSolver : AbstractSolver
    {
        public PasswordSolver(DefuseBot bot) : base(bot, ComponentTypeEnum.Password)
        {
        }

        public override bool IsReadyToBeSolved(BombComponent component)
        {
            var password = (PasswordComponent)component;
            // Only the first spinner is checked; a null or empty option list means not ready.
            return password.Spinners[0].Options != null && password.Spinners[0].Options.Count > 0;
        }

        public override IEnumerator PerformSolveStep(BombComponent component)
        {
            var password = (PasswordComponent)component;
            bool allCorrect = true;

            // CorrectWord is indexed by spinner position, so it must have at least as many
            // characters as there are spinners.
            for (int i = 0; i < password.Spinners.Count; i++)
            {
                //Wrong, we need to change it
                if (password.Spinners[i].GetCurrentChar() != password.CorrectWord[i])
                {
                    // Each pass presses down at most once per wrong spinner, so reaching the word
                    // takes repeated steps. Submitting waits for a pass that finds nothing to
                    // change.
                    allCorrect = false;
                    yield return defuseBot.ChangeToAndSelect(password.Spinners[i].DownButton.GetComponent<Selectable>());
                }
            }
            //All characters are correct, so we can try and submit
            if (allCorrect)
            {
                yield return defuseBot.ChangeToAndSelect(password.SubmitButton.GetComponent<Selectable>());
            }
            yield break;
        }

        public override IEnumerator PerformStrikeStep(BombComponent component)
        {
            var password = (PasswordComponent)component;
            for (int i = 0; i < password.Spinners.Count; i++)
            {
                //This letter is correct already, mess it up
                if (password.Spinners[i].GetCurrentChar() == password.CorrectWord[i])
                {
                    yield return defuseBot.ChangeToAndSelect(password.Spinners[i].DownButton.GetComponent<Selectable>());
                }
            }

            //Submit it
            yield return defuseBot.ChangeToAndSelect(password.SubmitButton.GetComponent<Selectable>());

            yield break;
        }
    }
}
