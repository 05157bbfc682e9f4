/*
 * Supplies the password rule set with its full list of localization keys for candidate words. No
 * random selection happens here: CreateRules passes the same static list of 35 keys to
 * PasswordRuleSet on every call.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
    public class PasswordRuleSetGenerator : AbstractRuleSetGenerator
    {
        /// <summary>
        /// Static, so every generator instance hands the same list object to the rule sets it
        /// creates. The keys are numbered with two digits, from 01 to 35.
        /// </summary>
        private static List<string> possibleTerms = new List<string>()
        {
            "PasswordComponent/rule_Option01",
            "PasswordComponent/rule_Option02",
            "PasswordComponent/rule_Option03",
            "PasswordComponent/rule_Option04",
            "PasswordComponent/rule_Option05",
            "PasswordComponent/rule_Option06",
            "PasswordComponent/rule_Option07",
            "PasswordComponent/rule_Option08",
            "PasswordComponent/rule_Option09",
            "PasswordComponent/rule_Option10",
            "PasswordComponent/rule_Option11",
            "PasswordComponent/rule_Option12",
            "PasswordComponent/rule_Option13",
            "PasswordComponent/rule_Option14",
            "PasswordComponent/rule_Option15",
            "PasswordComponent/rule_Option16",
            "PasswordComponent/rule_Option17",
            "PasswordComponent/rule_Option18",
            "PasswordComponent/rule_Option19",
            "PasswordComponent/rule_Option20",
            "PasswordComponent/rule_Option21",
            "PasswordComponent/rule_Option22",
            "PasswordComponent/rule_Option23",
            "PasswordComponent/rule_Option24",
            "PasswordComponent/rule_Option25",
            "PasswordComponent/rule_Option26",
            "PasswordComponent/rule_Option27",
            "PasswordComponent/rule_Option28",
            "PasswordComponent/rule_Option29",
            "PasswordComponent/rule_Option30",
            "PasswordComponent/rule_Option31",
            "PasswordComponent/rule_Option32",
            "PasswordComponent/rule_Option33",
            "PasswordComponent/rule_Option34",
            "PasswordComponent/rule_Option35",
        };

        /// <summary>
        /// Builds a new PasswordRuleSet on each call from the untranslated keys. Unlike the Morse
        /// generator, it runs no localization and no duplicate check here.
        /// </summary>
        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            PasswordRuleSet rules = new PasswordRuleSet(possibleTerms);
            return rules;
        }
    }
}
