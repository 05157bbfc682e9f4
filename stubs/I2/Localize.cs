// Stand-in for I2.Loc.Localize (I2 Localization plug-in): the component that shows its term's translation in a target beside it.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        /// <summary>The translation being applied, and its term, while a Localize localizes.</summary>
        public static string MainTranslation;
        public static string CallBackTerm;

        internal static readonly List<Localize> all = new List<Localize>();

        public string mTerm = string.Empty;

        private string targetTerm;
        private string lastLocalizedLanguage;

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        private void Awake()
        {
            all.Add(this);
            OnLocalize();
        }

        private void OnEnable()
        {
            OnLocalize();
        }

        private void Start()
        {
            OnLocalize();
        }

        private void OnDestroy()
        {
            all.Remove(this);
        }

        public void SetTerm(string primary)
        {
            if (!string.IsNullOrEmpty(primary))
            {
                mTerm = primary;
            }
            lastLocalizedLanguage = null;
            OnLocalize(true);
        }

        /// <summary>
        /// Writes the term's translation into the first registered target found on this GameObject. A term without a
        /// translation leaves the target as it is. Without a term set, the target's own content (e.g. its text) is the
        /// term. Skipped while disabled or inactive, and when already done for the current language unless forced.
        /// </summary>
        public void OnLocalize(bool Force = false)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            string language = LocalizationManager.CurrentLanguage;
            if (string.IsNullOrEmpty(language) || (!Force && lastLocalizedLanguage == language))
            {
                return;
            }
            ILocalizeTarget target = FindTarget();
            if (target == null)
            {
                return;
            }
            string term = mTerm;
            if (string.IsNullOrEmpty(term))
            {
                if (string.IsNullOrEmpty(targetTerm))
                {
                    string secondary;
                    target.GetFinalTerms(this, mTerm, null, out targetTerm, out secondary);
                    targetTerm = targetTerm == null ? null : targetTerm.Trim();
                }
                term = targetTerm;
            }
            if (string.IsNullOrEmpty(term))
            {
                return;
            }
            lastLocalizedLanguage = language;
            CallBackTerm = term;
            MainTranslation = LocalizationManager.GetTranslation(term, false);
            LocalizationManager.ApplyLocalizationParams(ref MainTranslation, gameObject);
            target.DoLocalize(this, MainTranslation, null);
        }

        /// <summary>
        /// An asset named value: from the language sources' assets, else from Resources.
        /// </summary>
        public T FindTranslatedObject<T>(string value) where T : UnityEngine.Object
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            T asset = LocalizationManager.FindAsset(value) as T;
            return asset != null ? asset : Resources.Load<T>(value);
        }

        private ILocalizeTarget FindTarget()
        {
            Component[] components = GetComponents<Component>();
            foreach (ILocalizeTargetDescriptor descriptor in LocalizationManager.mLocalizeTargets)
            {
                foreach (Component component in components)
                {
                    if (descriptor.CanLocalize(component))
                    {
                        return descriptor.CreateTarget(component);
                    }
                }
            }
            return null;
        }
    }
}
