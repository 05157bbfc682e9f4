// Stand-in for I2.Loc.LocalizationManager (I2 Localization plug-in): sources, current language, translations, parameters.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        public static event OnLocalizeCallback OnLocalizeEvent;

        public static List<ILocalizationParamsManager> ParamManagers = new List<ILocalizationParamsManager>();

        internal static readonly List<ILocalizeTargetDescriptor> mLocalizeTargets = new List<ILocalizeTargetDescriptor> { new TextTargetDescriptor() };

        private const string SavedLanguageKey = "I2 Language";
        private static readonly List<LanguageSourceData> sources = new List<LanguageSourceData>();
        private static bool baseSourceLoaded;
        private static string mCurrentLanguage;
        private static string mLanguageCode;
        private static bool localizeScheduled;
        private static bool localizeScheduledForce;

        /// <summary>
        /// The first use loads the base source: the CSV text asset "I2Languages" under Resources, when there is one.
        /// </summary>
        public static List<LanguageSourceData> Sources
        {
            get
            {
                if (!baseSourceLoaded && sources.Count == 0)
                {
                    baseSourceLoaded = true;
                    // Unlike the plug-in, which loads a language-source asset named I2Languages,
                    // this stub imports a text asset of that name as CSV, and because the flag is
                    // set first, a missing asset is not looked up again.
                    TextAsset asset = Resources.Load<TextAsset>("I2Languages");
                    if (asset != null)
                    {
                        LanguageSourceData data = new LanguageSourceData();
                        data.Import_CSV(string.Empty, asset.text, eSpreadsheetUpdateMode.Replace, ',');
                        sources.Add(data);
                    }
                }
                return sources;
            }
        }

        public static string CurrentLanguage
        {
            get
            {
                InitializeIfNeeded();
                return mCurrentLanguage;
            }
        }

        public static string CurrentLanguageCode
        {
            get
            {
                InitializeIfNeeded();
                return mLanguageCode;
            }
        }

        public static void AddSource(LanguageSourceData Source)
        {
            if (!Sources.Contains(Source))
            {
                sources.Add(Source);
            }
        }

        public static void RegisterTarget(ILocalizeTargetDescriptor desc)
        {
            if (mLocalizeTargets.Exists(x => x.Name == desc.Name))
            {
                return;
            }
            int index = mLocalizeTargets.FindIndex(x => x.Priority > desc.Priority);
            mLocalizeTargets.Insert(index < 0 ? mLocalizeTargets.Count : index, desc);
        }

        public static void SetLanguageAndCode(string LanguageName, string LanguageCode, bool RememberLanguage = true, bool Force = false)
        {
            if (mCurrentLanguage != LanguageName || mLanguageCode != LanguageCode || Force)
            {
                if (RememberLanguage)
                {
                    PlayerPrefs.SetString(SavedLanguageKey, LanguageName);
                }
                mCurrentLanguage = LanguageName;
                mLanguageCode = LanguageCode;
                LocalizeAll(Force);
            }
        }

        /// <summary>
        /// SkipDisabled is ignored here because languages in this stub have no enabled state; the
        /// plug-in leaves out disabled languages when it is true.
        /// </summary>
        public static List<string> GetAllLanguagesCode(bool allowRegions = true, bool SkipDisabled = true)
        {
            List<string> codes = new List<string>();
            foreach (LanguageSourceData source in Sources)
            {
                foreach (LanguageData language in source.mLanguages)
                {
                    string code = language.Code;
                    if (!allowRegions && code != null && code.Length > 2)
                    {
                        code = code.Substring(0, 2);
                    }
                    if (!string.IsNullOrEmpty(code) && !codes.Contains(code))
                    {
                        codes.Add(code);
                    }
                }
            }
            return codes;
        }

        public static string GetLanguageFromCode(string Code, bool exactMatch = true)
        {
            foreach (LanguageSourceData source in Sources)
            {
                int index = source.GetLanguageIndexFromCode(Code, exactMatch);
                if (index >= 0)
                {
                    return source.mLanguages[index].Name;
                }
            }
            return null;
        }

        public static TermData GetTermData(string term)
        {
            foreach (LanguageSourceData source in Sources)
            {
                TermData data = source.GetTermData(term);
                if (data != null)
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// The term's text in the current (or the given) language from the first source that has it, or null for a
        /// term that no source translates. Right-to-left fixing is not done.
        /// </summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            string language = overrideLanguage ?? CurrentLanguage;
            if (string.IsNullOrEmpty(Term) || string.IsNullOrEmpty(language))
            {
                return null;
            }
            foreach (LanguageSourceData source in Sources)
            {
                string translation;
                if (source.TryGetTranslation(Term, language, out translation))
                {
                    if (applyParameters)
                    {
                        ApplyLocalizationParams(ref translation, localParametersRoot);
                    }
                    return translation;
                }
            }
            return null;
        }

        /// <summary>
        /// Localizes every Localize component and raises OnLocalizeEvent, at the start of the next frame as the plug-in
        /// does; several calls in one frame localize once.
        /// </summary>
        public static void LocalizeAll(bool Force = false)
        {
            localizeScheduledForce |= Force;
            if (!localizeScheduled)
            {
                localizeScheduled = true;
                EngineStandIn.Engine.BeforeUpdate += DoScheduledLocalizeAll;
            }
        }

        private static void DoScheduledLocalizeAll()
        {
            EngineStandIn.Engine.BeforeUpdate -= DoScheduledLocalizeAll;
            bool force = localizeScheduledForce;
            localizeScheduled = false;
            localizeScheduledForce = false;
            foreach (Localize localize in Localize.all.ToArray())
            {
                if (localize != null)
                {
                    localize.OnLocalize(force);
                }
            }
            if (OnLocalizeEvent != null)
            {
                OnLocalizeEvent();
            }
        }

        /// <summary>
        /// The plug-in picks the startup language from the saved preference, then the device's
        /// system language, then the first language; this stub has no system-language step, so
        /// without a saved name it takes the first language of the first source that has any,
        /// without saving it.
        /// </summary>
        private static void InitializeIfNeeded()
        {
            if (!string.IsNullOrEmpty(mCurrentLanguage))
            {
                return;
            }
            string saved = PlayerPrefs.GetString(SavedLanguageKey, string.Empty);
            foreach (LanguageSourceData source in Sources)
            {
                int index = source.GetLanguageIndex(saved);
                if (index >= 0)
                {
                    SetLanguageAndCode(saved, source.mLanguages[index].Code, false);
                    return;
                }
            }
            foreach (LanguageSourceData source in sources)
            {
                if (source.mLanguages.Count > 0)
                {
                    SetLanguageAndCode(source.mLanguages[0].Name, source.mLanguages[0].Code, false);
                    return;
                }
            }
        }

        /// <summary>
        /// Replaces each {[NAME]} in the text with the parameter's value: from the enabled parameter managers on root,
        /// then the global ParamManagers. A value that is a term is replaced by its translation; unknown names stay.
        /// </summary>
        internal static void ApplyLocalizationParams(ref string translation, GameObject root)
        {
            if (translation == null)
            {
                return;
            }
            int index = 0;
            while (index < translation.Length)
            {
                int start = translation.IndexOf("{[", index, StringComparison.Ordinal);
                if (start < 0)
                {
                    break;
                }
                int end = translation.IndexOf("]}", start, StringComparison.Ordinal);
                if (end < 0)
                {
                    break;
                }
                int nested = translation.IndexOf("{[", start + 1, StringComparison.Ordinal);
                if (nested > 0 && nested < end)
                {
                    index = nested;
                    continue;
                }
                string name = translation.Substring(start + 2, end - start - 2);
                string value = GetLocalizationParam(name, root);
                if (value == null)
                {
                    index = end + 2;
                    continue;
                }
                string translatedValue = GetTermData(value) != null ? GetTranslation(value, false) : null;
                if (translatedValue != null)
                {
                    value = translatedValue;
                }
                translation = translation.Replace(translation.Substring(start, end - start + 2), value);
                index = start + value.Length;
            }
        }

        private static string GetLocalizationParam(string name, GameObject root)
        {
            if (root != null)
            {
                foreach (Component component in root.GetComponents<Component>())
                {
                    ILocalizationParamsManager manager = component as ILocalizationParamsManager;
                    Behaviour behaviour = component as Behaviour;
                    if (manager != null && (behaviour == null || behaviour.enabled))
                    {
                        string value = manager.GetParameterValue(name);
                        if (value != null)
                        {
                            return value;
                        }
                    }
                }
            }
            foreach (ILocalizationParamsManager manager in ParamManagers)
            {
                string value = manager.GetParameterValue(name);
                if (value != null)
                {
                    return value;
                }
            }
            return null;
        }

        internal static UnityEngine.Object FindAsset(string name)
        {
            foreach (LanguageSourceData source in Sources)
            {
                foreach (UnityEngine.Object asset in source.Assets)
                {
                    if (asset != null && asset.name == name)
                    {
                        return asset;
                    }
                }
            }
            return null;
        }
    }
}
