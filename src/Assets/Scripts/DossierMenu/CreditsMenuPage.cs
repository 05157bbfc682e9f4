using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Assets.Scripts.DossierMenu
{
    /// <summary>
    /// Menu showing the scrolling credits and the 3rd party licenses.
    /// </summary>
    public class CreditsMenuPage : MenuPage
    {
        /// <summary>
        /// Controls the scrolling text.
        /// </summary>
        public TextScroller TextScroller;

        public MenuEntry BackEntry;
        public MenuEntry ToggleEntry;
        public TMPro.TextMeshPro CreditsText;
        public TMPro.TextMeshPro LicenseText;

        [TextArea]
        public string UnlocalizedCreditsText;

        protected static readonly string TAG_DAYDREAM = "daydream";
        protected static readonly string TAG_GEARVR = "gearvr";
        protected static readonly string TAG_OCULUS = "oculus";
        protected static readonly string TAG_PS4 = "ps4";
        protected static readonly string TAG_PC = "pc";
        protected static readonly string TAG_SWITCH = "switch";
        protected static readonly string TAG_XBOX = "xbox";

        protected enum DisplayModeEnum
        {
            Credits,
            Licenses
        }

        /// <summary>
        /// Terms we need to strip out based on the build platform.
        /// </summary>
        private List<string> removeTextTags = new List<string>()
        {
            TAG_DAYDREAM,
            TAG_GEARVR,
            TAG_OCULUS,
            TAG_PC,
            TAG_PS4,
            TAG_SWITCH,
            TAG_XBOX
        };

        /// <summary>
        /// Terms that we want to keep after stripping out unwanted platforms
        /// </summary>
        private List<string> keepTextTags = new List<string>(0);

        /// <summary>
        /// Tells us if we are currently showing the credits or the 3rd party licenses
        /// This should by default be Credits at scene load.
        /// </summary>
        protected DisplayModeEnum currentDisplayMode = DisplayModeEnum.Credits;

        public override void Initialize()
        {
            base.Initialize();

            // Removed text for other platforms
            RemoveAllPlatformSpecificText();

            // Apply the localized text to the section headers
            LocalizeSectionTitles();
        }

        /// <summary>
        /// Removes all of the text for other platforms since we only have the text for the platform we are building.
        /// </summary>
        protected void RemoveAllPlatformSpecificText()
        {
            // This build might need credits text, so we want to make sure we don't remove its tag, even though is matches the platform
            keepTextTags.Add(TAG_PC);
            // Tags in keepTextTags are dropped from removeTextTags, so their content stays and
            // only the tag markers are removed.
            keepTextTags.Add(TAG_OCULUS);

            // only show the tags of interest
            removeTextTags = removeTextTags.Except(keepTextTags).ToList();

            // Platform text is stripped from the raw credits before LocalizeSectionTitles runs in
            // Initialize, so section titles are only looked up for text that survives.
            UnlocalizedCreditsText = RemovePlatformSpecificText(UnlocalizedCreditsText);
            LicenseText.text = RemovePlatformSpecificText(LicenseText.text);
        }

        /// <summary>
        /// Strip out text for tagged platforms we don't need.
        /// </summary>
        /// <param name="text">string to strip the platform specific text from.</param>
        /// <returns>Same string with functional platform specific tags removed.</returns>
        protected string RemovePlatformSpecificText(string text)
        {
            // Remove all platform specific text and tags
            string platformText = String.Join("|", removeTextTags.ToArray());
            // The pattern is greedy, so with two tagged blocks it removes everything from the
            // first opening tag to the last closing tag. It also eats any blank lines after the
            // block so no gap is left behind.
            text = Regex.Replace(text, String.Format("<(?:{0})>.*</(?:{0})>(?:\n|\r\n)*", platformText), String.Empty);

            // Remove markers for platform specific stuff if we need to keep it.
            string removeTags = String.Join("|", keepTextTags.ToArray());
            // The kept tags are removed as bare markers so that they never reach the displayed
            // text.
            text = Regex.Replace(text, String.Format("<(?:{0})>|</(?:{0})>", removeTags), String.Empty);

            return text;
        }

        /// <summary>
        /// Update text on language change.
        /// </summary>
        public void OnLocalize()
        {
            LocalizeSectionTitles();
            // Restart the scroller to update the display to new text
            TextScroller.Reset();

            // Reset the Credits translation so it isn't used for 
            // unrelated translations since it is extremely large.
            Localization.MainTranslation = null;
        }

        /// <summary>
        /// Localize credit section titles.
        /// </summary>
        public void LocalizeSectionTitles()
        {
            // This always starts again from the unlocalized source, so a language change never
            // works on text that was already translated.
            string text = UnlocalizedCreditsText;
            // Find any section with terms that don't depend on the platform
            MatchCollection titles = Regex.Matches(text, @"\[(.*?)\]");
            foreach (Match match in titles)
            {
                string term = match.Groups[1].Value;
                string localizedString = Localization.GetLocalizedString(term);

                // Untranslated terms are logged and left in brackets, so the raw "[term]" shows up
                // in the credits.
                if (localizedString == null)
                {
                    logger.ErrorFormat("No translation for credits term {0}", term);
                    continue;
                }

                // The term goes into the pattern unescaped, so a term holding regex characters
                // such as '.' or '(' changes what is matched. Every occurrence of the same
                // bracketed term is replaced on the first pass.
                text = Regex.Replace(text, String.Format(@"\[(?:{0})\]", term), localizedString);
            }

            CreditsText.text = text;
        }

        public override void Show(float titleTypeDelay, bool playSound = true)
        {
            // The page always opens on the credits, whichever view was showing when it was last
            // closed.
            ShowCredits();
            base.Show(titleTypeDelay, playSound);
        }

        public override void CreateEntries()
        {
            entryList = new List<MenuEntry>();
            entryList.Add(BackEntry);
            entryList.Add(ToggleEntry);

            BackEntry.OnInteract += BackDelegate;
            ToggleEntry.OnInteract += ToggleDisplay;

            // Add delegates for Analog
            InteractiveObject backInteractiveObject = BackEntry.gameObject.AddComponent<InteractiveObject>();
            backInteractiveObject.OnHandleAnalog += TextScroller.HandleAnalog;

            InteractiveObject toggleInteractiveObject = ToggleEntry.gameObject.AddComponent<InteractiveObject>();
            toggleInteractiveObject.OnHandleAnalog += TextScroller.HandleAnalog;
        }

        protected override void PositionEntries()
        {
        }

        protected override void SetupSelectionHierarchy()
        {
            // Hidden entries are left out, so the Children array only covers visible entries.
            int visibleEntries = entryList.Where(x => !x.IsHidden).Count();
            selectable.Children = new Selectable[visibleEntries];

            // Setup horizontal navigation
            selectable.ChildRowLength = 2;

            int selectableIndex = 0;
            foreach (MenuEntry entry in entryList)
            {
                if (!entry.IsHidden)
                {
                    selectable.Children[selectableIndex++] = entry.GetComponent<Selectable>();
                }
            }

            foreach (Selectable child in selectable.Children)
            {
                child.Parent = selectable;
            }

            selectable.Init();

            // When in VR, we should drill down into the menu immediately
            if (KTInputManager.Instance.IsMotionControlMode())
            {
                selectable.OnDrillTo();
            }
        }

        protected bool ToggleDisplay()
        {
            switch (currentDisplayMode)
            {
                case DisplayModeEnum.Credits:
                    ShowLicenses();
                    break;
                case DisplayModeEnum.Licenses:
                    ShowCredits();
                    break;
                default:
                    break;
            }

            // Returning false keeps the menu open after the toggle.
            return false;
        }

        protected void ShowCredits()
        {
            currentDisplayMode = DisplayModeEnum.Credits;
            CreditsText.gameObject.SetActive(true);
            LicenseText.gameObject.SetActive(false);

            TextScroller.Text = CreditsText;
            // The credits scroll slower than the licences (0.5 against 0.7), and Reset restarts
            // the scroll from the top for the new text.
            TextScroller.ScrollSpeedModifier = 0.5f;
            TextScroller.Reset();
            // The toggle button always names the other view, the one it will switch to.
            ToggleEntry.SetTerm("Dossier/title_licenses");
            menuTerm = "Dossier/title_credits";

            // We have credits showing.
            // Localize the title and start typing it.
            Localization.SetTerm(menuTerm, Parent.TitleText.gameObject);
            Parent.TitleText.TypeText(0);
        }

        protected void ShowLicenses()
        {
            currentDisplayMode = DisplayModeEnum.Licenses;
            LicenseText.gameObject.SetActive(true);
            CreditsText.gameObject.SetActive(false);

            TextScroller.Text = LicenseText;
            TextScroller.ScrollSpeedModifier = 0.7f;
            TextScroller.Reset();
            ToggleEntry.SetTerm("Dossier/title_credits");
            menuTerm = "Dossier/title_licenses";

            // We have licenses showing.
            // Localize the title and start typing it.
            Localization.SetTerm(menuTerm, Parent.TitleText.gameObject);
            Parent.TitleText.TypeText(0);
        }
    }
}
