using System;
using System.Collections.Generic;
using Assets.Scripts.Settings;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Wrapper to Translation Provider. Currently I2 localization.
/// </summary>
public class Localization
{
    // Dynamic assets are stored in MemoryLanguageSource.
    protected static LanguageSourceData modLanguageSourceData;

    /// <summary>
    /// Raised from HandleOnLocalizeEvent, which LocalizationManager hooks to I2's own localize
    /// event.
    /// </summary>
    public static event Action OnLocalizeEvent;

    /// <summary>
    /// Gets localized string in current language.
    /// </summary>
    /// <param name="term">Unlocalized token.</param>
    public static string GetLocalizedString(string term)
    {
        return ScriptLocalization.Get(term);
    }

    /// <summary>
    /// Gets or sets the main translation component i.e. the text of a text mesh.
    /// </summary>
    public static string MainTranslation
    {
        get { return Localize.MainTranslation; }
        set { Localize.MainTranslation = value; }
    }

    public static string CallBackTerm
    {
        get { return Localize.CallBackTerm; }
        set { Localize.CallBackTerm = value; }
    }

    /// <summary>
    /// Sets the term on the obj's Localize component. 
    /// </summary>
    public static void SetTerm(string term, GameObject obj)
    {
        Localize localizeComponent = obj.GetComponent<Localize>();
        if (localizeComponent != null)
        {
            // An empty or null term is swapped for "General/EMPTY".
            if (string.IsNullOrEmpty(term))
            {
                term = "General/EMPTY";
            }
            localizeComponent.SetTerm(term);
        }
    }

    /// <summary>
    /// Sets key = value parameter on obj's I2Parameter Component.
    /// DON'T USE - modders, use SetCallBackTerm instead.
    /// </summary>
    public static void SetParameter(string key, string value, GameObject obj)
    {
        // Adds a params manager on first use, so repeat calls reuse the same component.
        LocalizationParamsManager mgr = obj.GetComponent<LocalizationParamsManager>();
        if (mgr == null)
        {
            mgr = obj.AddComponent<LocalizationParamsManager>();
        }

        mgr.SetParameterValue(key, value, true);
    }

    /// <summary>
    /// Gets term from Localize component attached to obj
    /// </summary>
    public static string GetTerm(GameObject obj)
    {
        Localize localizeComponent = obj.GetComponent<Localize>();
        if (localizeComponent != null)
        {
            return localizeComponent.Term;
        }
        return null;
    }

    /// <summary>
    /// Gets the user friendly representation of current language loaded.
    /// </summary>
    public static string GetCurrentLanguage()
    {
        return I2.Loc.LocalizationManager.CurrentLanguage;
    }

    /// <summary>
    /// Gets the current language code currently loaded.
    /// for example: en-US.
    /// </summary>
    public static string GetCurrentLanguageCode()
    {
        return I2.Loc.LocalizationManager.CurrentLanguageCode;
    }

    /// <summary>
    /// Handler for localization changes in I2Localization. always informs anyone who is listening for localization change.
    /// </summary>
    public static void HandleOnLocalizeEvent()
    {
        logger.Debug("OnLocalizeEvent!");
        if (OnLocalizeEvent != null)
        {
            OnLocalizeEvent();
        }
    }
    /// <summary>
    /// Set to Previous Language in dropdown wrapping around when neeeded.
    /// </summary>
    public static void PreviousLanguage()
    {
        ChangeLanguage(-1);
    }

    /// <summary>
    /// Set to next language in dropdown wrapping around when neeeded.
    /// </summary>
    public static void NextLanguage()
    {
        ChangeLanguage(+1);
    }

    public static void RefreshLanguage()
    {
        I2.Loc.LocalizationManager.LocalizeAll(true);
    }

    /// <summary>
    /// Changes language to the offset of the index in the array of all languages.
    /// .
    /// </summary>
    /// <param name="offset"></param>
    protected static void ChangeLanguage(int offset)
    {
        List<string> langCodes = I2.Loc.LocalizationManager.GetAllLanguagesCode(true, true);
        // A current code that is not in the list gives -1, so +1 selects the first language and -1
        // wraps to the last.
        int index = langCodes.IndexOf(I2.Loc.LocalizationManager.CurrentLanguageCode);
        index += offset;
        // Wraps by resetting to the other end instead of using modulo, which is enough because the
        // offset is only ever +1 or -1.
        if (index >= langCodes.Count)
        {
            index = 0;
        }
        if (index < 0)
        {
            index = langCodes.Count - 1;
        }
        // The first flag differs from ChangeLanguageByLanguageCode, and this path does not save
        // the choice to player settings.
        I2.Loc.LocalizationManager.SetLanguageAndCode(
            I2.Loc.LocalizationManager.GetLanguageFromCode(
                langCodes[index],
                @exactMatch: true),
            langCodes[index],
            true,
            false);
    }

    /// <summary>
    /// Changes the language to the one specified based on language code passed in.
    /// </summary>
    /// <param name="languageCode">Language code.</param>
    /// <example>
    /// For example, to (re)load en-US:
    /// ChangeLanguageByLanguageCode("en-US");
    /// </example>
    public static void ChangeLanguageByLanguageCode(string languageCode)
    {
        string displayLanguage = I2.Loc.LocalizationManager.GetLanguageFromCode(languageCode, exactMatch: true);
        logger.DebugFormat("Changing language to {0} ({1})", languageCode, displayLanguage);
        I2.Loc.LocalizationManager.SetLanguageAndCode(
            displayLanguage,
            languageCode,
            false,
            false);
        // The chosen code is saved to player settings so it persists after the language is
        // applied.
        PlayerSettingsManager.Instance.PlayerSettings.LanguageCode = languageCode;
        PlayerSettingsManager.Instance.SavePlayerSettings();
    }

    /// <summary>
    /// Gets a list of all supported language display strings in the current localization format.
    /// </summary>
    /// <returns>A List of LanguageChoice entries for the supported languages.</returns>
    public static List<LanguageChoice> GetAllLanguageChoices()
    {
        List<string> codes = I2.Loc.LocalizationManager.GetAllLanguagesCode(true, true);
        List<LanguageChoice> langChoices = new List<LanguageChoice>(codes.Count);
        foreach (string code in codes)
        {
            string displayName;
            // The same term is looked up in each language, so each entry shows the language's name
            // in that language.
            string term = "General/languageDisplayName"; // Each 'languageDisplayName' is auto-generated to be populated by a call to I2 to get the untranslated value of the language being processed.  e.g. For Japanese - Japanese
            string languageDisplay = I2.Loc.LocalizationManager.GetLanguageFromCode(code, exactMatch: true);
            displayName = I2.Loc.LocalizationManager.GetTranslation(
                term,
                FixForRTL: true,
                maxLineLengthForRTL: 0,
                ignoreRTLnumbers: true,
                applyParameters: false,
                localParametersRoot: null,
                overrideLanguage: languageDisplay);

            langChoices.Add(
                new LanguageChoice()
                {
                    Code = code,
                    DisplayName = displayName,
                });
        }
        return langChoices;
    }

    // Returns a list of all language codes.
    public static List<string> GetAllLanguageCodes()
    {
        return I2.Loc.LocalizationManager.GetAllLanguagesCode(true, true);
    }

    /// <summary>
    /// Returns true if the specified term exists.
    /// </summary>
    /// <param name="term">A string.</param>
    public static bool TermExists(string term)
    {
        return I2.Loc.LocalizationManager.GetTermData(term) != null;
    }

    /// <summary>
    /// Adds a term.  May only be done on during launch.
    /// </summary>
    /// <param name="term">Term.</param>
    /// <param name="englishString">The English language translation.</param>
    public static void AddModTermData(string term, string englishString)
    {
        // New terms always go into the first source, and only the first language slot is filled.
        LanguageSourceData sourceData = I2.Loc.LocalizationManager.Sources[0];
        // An existing term is left untouched, so its text is never replaced.
        if (!TermExists(term))
        {
            logger.DebugFormat("Adding mod term: {0}: \"{1}\"", term, englishString);
            TermData newTerm = sourceData.AddTerm(term, eTermType.Text, false);
            newTerm.Languages[0] = englishString;
        }
    }

    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Localization));
}
