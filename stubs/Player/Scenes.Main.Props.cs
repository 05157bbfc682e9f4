// The player's setup-room props: the freeplay briefcase and the dossier menu with its pages.
using Assets.Scripts.DossierMenu;
using EngineStandIn;
using TMPro;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Freeplay device

        /// <summary>
        /// The freeplay briefcase: its grid of controls (time - +, modules - +, the needy and hardcore switches, start
        /// and mods-only), the texts, the difficulty needle and the screen.
        /// </summary>
        private static FreeplayDevice BuildMainFreeplayDevice()
        {
            FreeplayDevice device = MainHoldable<FreeplayDevice>("FreeplayDevice");
            device.gameObject.AddComponent<Animator>();
            GameObject go = device.gameObject;
            device.TimeDecrement = MainControl<KeypadButton>("TimeDecrement", go);
            device.TimeIncrement = MainControl<KeypadButton>("TimeIncrement", go);
            device.TimeText = Make<TextMeshPro>("TimeText", go);
            device.ModuleCountDecrement = MainControl<KeypadButton>("ModuleCountDecrement", go);
            device.ModuleCountIncrement = MainControl<KeypadButton>("ModuleCountIncrement", go);
            device.ModuleCountText = Make<TextMeshPro>("ModuleCountText", go);
            device.NeedyToggle = MainControl<ToggleSwitch>("NeedyToggle", go);
            device.NeedyText = Localized(Make<TextMeshPro>("NeedyText", go));
            device.HardcoreToggle = MainControl<ToggleSwitch>("HardcoreToggle", go);
            device.HardcoreText = Localized(Make<TextMeshPro>("HardcoreText", go));
            device.StartButton = MainControl<KeypadButton>("StartButton", go);
            device.ModsOnly = MainControl<ToggleSwitch>("ModsOnly", go);
            device.ModsOnlyLabel = Make<MeshRenderer>("ModsOnlyLabel", go).gameObject;

            device.DifficultyIndicator = Make<DifficultyIndicator>("DifficultyIndicator", go);
            device.DifficultyIndicator.Needle = Child("Needle", device.DifficultyIndicator.gameObject);
            device.DifficultyIndicator.RedLED = Make<AdjustableIntensityLED>("RedLED", device.DifficultyIndicator.gameObject);
            device.DifficultyIndicator.RedLED.LEDRenderer = device.DifficultyIndicator.RedLED.gameObject.AddComponent<MeshRenderer>();
            device.DifficultyIndicator.RedLED.LEDRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
            device.DifficultyIndicator.RedLED.LightGlow = Child("Glow", device.DifficultyIndicator.RedLED.gameObject);

            device.Screen = Make<FreeplayScreen>("Screen", go);
            device.Screen.ScreenText = Localized(Make<TextMeshPro>("ScreenText", device.Screen.gameObject));
            device.Screen.TimeLED = MainLED("TimeLED", device.Screen.gameObject);
            device.Screen.ModuleCountLED = MainLED("ModuleCountLED", device.Screen.gameObject);
            device.Screen.NeedyLED = MainLED("NeedyLED", device.Screen.gameObject);
            device.Screen.HardcoreLED = MainLED("HardcoreLED", device.Screen.gameObject);

            // The switches and Start swallow left and right, so they stand in one column; mods-only is right of Start.
            MainGrid(device.GetComponent<Selectable>(), 2,
                device.TimeDecrement.GetComponent<Selectable>(), device.TimeIncrement.GetComponent<Selectable>(),
                device.ModuleCountDecrement.GetComponent<Selectable>(), device.ModuleCountIncrement.GetComponent<Selectable>(),
                device.NeedyToggle.GetComponent<Selectable>(), null,
                device.HardcoreToggle.GetComponent<Selectable>(), null,
                device.StartButton.GetComponent<Selectable>(), device.ModsOnly.GetComponent<Selectable>());
            device.ObjectsToDisableOnLidClose.Add(device.Screen.gameObject);
            return device;
        }

        private static T MainControl<T>(string name, GameObject parent) where T : InteractiveObject
        {
            T control = Make<T>(name, parent);
            MainSelectable(control.gameObject);
            return control;
        }

        private static LED MainLED(string name, GameObject parent)
        {
            LED led = Make<LED>(name, parent);
            led.LEDOn = Child("On", led.gameObject);
            led.LEDOff = Child("Off", led.gameObject);
            return led;
        }

        #endregion

        #region Dossier

        /// <summary>The setup room's dossier: a holdable folder with its cover, entry prefabs and the menu pages.</summary>
        private static MainMenu BuildMainDossier()
        {
            MainMenu menu = MainHoldable<MainMenu>("Dossier");
            menu.Cover = Child("Cover", menu.gameObject);
            menu.TitleText = Localized(MainText<TypewrittenText>("Title", menu.gameObject));
            menu.FrontPageOccluder = Make<CrosshairOccluder>("FrontPageOccluder", menu.gameObject);
            menu.EntryAnchor = Child("EntryAnchor", menu.gameObject).transform;
            menu.MenuEntryPrefab = MainMenuEntry<MenuEntry>("MenuEntry", null).gameObject;

            menu.MenuEntryPlusMinusPrefab = MainPlusMinusEntry("MenuEntryPlusMinus", null).gameObject;

            MenuEntryCurrentProfile profile = MainMenuEntry<MenuEntryCurrentProfile>("MenuEntryCurrentProfile", null);
            profile.ChangeProfileEntry = MainMenuEntry<MenuEntry>("ChangeProfile", profile.gameObject);
            profile.ProfileName = Make<TextMeshPro>("ProfileName", profile.gameObject);
            profile.ProfilePic = Make<MeshRenderer>("ProfilePic", profile.gameObject);
            menu.MenuEntryCurrentProfilePrefab = profile.gameObject;

            menu.SetupMenuPagePrefab = Make<SetupMenuPage>("SetupMenuPage");
            menu.GameplayMenuPagePrefab = Make<GameplayMenuPage>("GameplayMenuPage");
            menu.OptionsMenuPagePrefab = Make<OptionsMenuPage>("OptionsMenuPage");
            menu.DemoMenuPagePrefab = Make<DemoMenuPage>("DemoMenuPage");
            menu.GraphicsMenuPagePrefab = Make<GraphicsMenuPage>("GraphicsMenuPage");

            CreditsMenuPage credits = Make<CreditsMenuPage>("CreditsMenuPage");
            credits.BackEntry = MainMenuEntry<MenuEntry>("Back", credits.gameObject);
            credits.ToggleEntry = MainMenuEntry<MenuEntry>("Toggle", credits.gameObject);
            credits.TextScroller = Make<TextScroller>("TextScroller", credits.gameObject);
            credits.CreditsText = Make<TextMeshPro>("Credits", credits.TextScroller.gameObject);
            credits.LicenseText = Make<TextMeshPro>("Licenses", credits.TextScroller.gameObject);
            credits.TextScroller.Text = credits.CreditsText;
            credits.UnlocalizedCreditsText = "[Dossier/title_credits]\nThe team\n<pc>PC edition</pc>\n<ps4>Console edition</ps4>\n";
            credits.LicenseText.text = "Third-party licences\n";
            MainFontMaterial(credits.CreditsText);
            MainFontMaterial(credits.LicenseText);
            menu.CreditsMenuPagePrefab = credits;

            SoundMenuPage sound = Make<SoundMenuPage>("SoundMenuPage");
            sound.MusicEntryLeft = MainMenuEntry<MenuEntry>("MusicLeft", sound.gameObject);
            sound.MusicValue = Make<TextMeshPro>("MusicValue", sound.gameObject);
            sound.MusicEntryRight = MainMenuEntry<MenuEntry>("MusicRight", sound.gameObject);
            sound.SfxEntryLeft = MainMenuEntry<MenuEntry>("SfxLeft", sound.gameObject);
            sound.SfxValue = Make<TextMeshPro>("SfxValue", sound.gameObject);
            sound.SfxEntryRight = MainMenuEntry<MenuEntry>("SfxRight", sound.gameObject);
            sound.BackEntryTransform = Child("Back", sound.gameObject).transform;
            menu.SoundMenuPagePrefab = sound;

            AccessibilityMenuPage accessibility = Make<AccessibilityMenuPage>("AccessibilityMenuPage");
            accessibility.BackEntryTransform = Child("Back", accessibility.gameObject).transform;
            for (int i = 0; i < accessibility.Vetos.Length; i++)
            {
                accessibility.Vetos[i] = MainPlusMinusEntry("Veto" + i, accessibility.gameObject);
            }
            menu.AccessibilityMenuPagePrefab = accessibility;

            DossierGameVersion version = Make<DossierGameVersion>("GameVersion", menu.gameObject);
            version.GameVersionText = Make<TextMeshPro>("GameVersionText", version.gameObject);
            menu.ObjectsToDisableOnClose = new GameObject[] { version.gameObject };
            return menu;
        }

        /// <summary>A text's font material, set in the asset (the scroller moves the text through it).</summary>
        private static void MainFontMaterial(TextMeshPro text)
        {
            // The protected TMP_Text field is written straight through reflection, the way loading
            // a serialized asset fills it, so the sharedMaterial setter never runs; that setter
            // would also recompute padding and mark the text's vertices and material dirty.
            typeof(TMP_Text).GetField("m_sharedMaterial", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(text, Blank());
        }

        /// <summary>A dossier row with a label, a value and minus and plus entries.</summary>
        private static MenuEntryPlusMinus MainPlusMinusEntry(string name, GameObject parent)
        {
            MenuEntryPlusMinus plusMinus = MainMenuEntry<MenuEntryPlusMinus>(name, parent);
            plusMinus.Label = Make<TextMeshPro>("Label", plusMinus.gameObject);
            plusMinus.Value = Make<TextMeshPro>("Value", plusMinus.gameObject);
            plusMinus.Label.gameObject.AddComponent<I2.Loc.Localize>();
            plusMinus.Value.gameObject.AddComponent<I2.Loc.Localize>();
            plusMinus.MinusEntry = MainMenuEntry<MenuEntry>("Minus", plusMinus.gameObject);
            plusMinus.PlusEntry = MainMenuEntry<MenuEntry>("Plus", plusMinus.gameObject);
            return plusMinus;
        }

        /// <summary>A dossier row: the entry (a selectable) with its text and the sound it plays.</summary>
        private static T MainMenuEntry<T>(string name, GameObject parent) where T : MenuEntry
        {
            T entry = Make<T>(name, parent);
            entry.gameObject.AddComponent<AudioSource>();
            entry.EntryText = Make<TextMeshPro>("Text", entry.gameObject);
            entry.EntryText.gameObject.AddComponent<I2.Loc.Localize>();
            return entry;
        }

        #endregion
    }
}
