// The player's unlock stage: its room with the menu manager and the game overview and verification screens.
using EngineStandIn;
using TMPro;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Unlock stage

        /// <summary>The unlock stage with its room.</summary>
        public static GameObject BuildMainUnlockState()
        {
            UnlockState state = Make<UnlockState>("UnlockState");
            state.RoomPrefab = BuildMainUnlockRoom();
            return state.gameObject;
        }

        /// <summary>The unlock room: the player's spawn and the menu manager that shows the screens.</summary>
        private static GameObject BuildMainUnlockRoom()
        {
            UnlockRoom room = Make<UnlockRoom>("UnlockRoom");
            room.PlayerSpawnPosition = Child("PlayerSpawn", room.gameObject).transform;
            MenuManager menus = Make<MenuManager>("MenuManager", room.gameObject);
            menus.StackTransparencySteps = new float[] { 1f, 0.5f, 0.25f };
            menus.StackLocalPositionSteps = new Vector3[] { Vector3.zero, new Vector3(0f, 0f, 0.1f), new Vector3(0f, 0f, 0.2f) };
            menus.StackRenderQueueOffsets = new int[] { 0, -10, -20 };
            menus.LearnMoreScreenNonVRPrefab = BuildMainLearnMoreScreen();
            menus.VerificationScreenPrefab = BuildMainVerificationScreen();
            menus.ControlsTutorialIntroPrefab = BuildMainControlsTutorialIntro();
            menus.ControlsTutorialScreenPrefab = BuildMainControlsTutorialScreen();
            menus.ControlsTutorialCompletePrefab = BuildMainControlsTutorialComplete();
            menus.LanguageScreenPrefab = LanguageScreenAsset();
            menus.LanguageConfirmScreenPrefab = LanguageConfirmScreenAsset();
            menus.DossierTitleMenuScreenPrefab = BuildMainDossierTitleMenuScreen();
            return room.gameObject;
        }

        /// <summary>The dossier held on a menu screen: its spawn point, the base it sits on, its light and the controls tutorial's placement.</summary>
        private static DossierTitleMenuScreen BuildMainDossierTitleMenuScreen()
        {
            DossierTitleMenuScreen screen = Make<DossierTitleMenuScreen>("DossierTitleMenuScreen");
            screen.gameObject.AddComponent<Selectable>();
            screen.BaseTrans = Child("Base", screen.gameObject).transform;
            screen.DossierSpawn = Make<HoldableSpawnPoint>("DossierSpawn", screen.BaseTrans.gameObject);
            screen.DossierSpawn.HoldableTarget = Make<HoldableTarget>("HoldableTarget", screen.DossierSpawn.gameObject);
            screen.ControlsScreenTransform = Child("ControlsScreenPlacement", screen.gameObject).transform;
            screen.Light = Child("Light", screen.gameObject);
            screen.DossierMenuPrefab = BuildMainDossier();
            return screen;
        }

        /// <summary>The game overview walkthrough: three panels, Previous and Next (the screen's grid is [Previous, Next]).</summary>
        private static LearnMoreScreenNonVR BuildMainLearnMoreScreen()
        {
            LearnMoreScreenNonVR screen = Make<LearnMoreScreenNonVR>("LearnMoreScreen");
            Selectable selectable = screen.gameObject.AddComponent<Selectable>();
            screen.PreviousButton = Make<FadeOnOff>("Previous", screen.gameObject);
            Selectable previous = MainSelectable(screen.PreviousButton.gameObject);
            screen.PreviousButtonText = Make<TextMeshPro>("Text", previous.gameObject);
            Selectable next = MainSelectable(Child("Next", screen.gameObject));
            screen.NextButtonText = Localized(Make<TextMeshPro>("Text", next.gameObject));
            MainGrid(selectable, 2, previous, next);
            selectable.DefaultSelectableIndex = 1;
            screen.PanelsCleverHiding = new AnimatedPanel[3];
            for (int i = 0; i < screen.PanelsCleverHiding.Length; i++)
            {
                screen.PanelsCleverHiding[i] = Make<AnimatedPanel>("Panel" + i, screen.gameObject);
                Make<TextMeshPro>("Text", screen.PanelsCleverHiding[i].gameObject);
            }
            return screen;
        }

        /// <summary>The verification keypad: ten digits, Clear, Submit, Learn more, and a display slot per code digit.</summary>
        private static VerificationScreen BuildMainVerificationScreen()
        {
            VerificationScreen screen = Make<VerificationScreen>("VerificationScreen");
            screen.gameObject.AddComponent<Selectable>();
            screen.DigitButtons = new Selectable[10];
            for (int i = 0; i < 10; i++)
            {
                screen.DigitButtons[i] = MainSelectable(Child("Digit" + i, screen.gameObject));
            }
            screen.ClearButton = MainSelectable(Child("Clear", screen.gameObject));
            screen.SubmitButton = MainSelectable(Child("Submit", screen.gameObject));
            screen.LearnMoreButton = MainSelectable(Child("LearnMore", screen.gameObject));
            screen.DigitTexts = new TextMeshPro[3];
            screen.DigitBackings = new VerificationDigitBacking[3];
            for (int i = 0; i < 3; i++)
            {
                screen.DigitTexts[i] = Make<TextMeshPro>("DigitText" + i, screen.gameObject);
                screen.DigitBackings[i] = Make<VerificationDigitBacking>("DigitBacking" + i, screen.DigitTexts[i].gameObject);
                screen.DigitBackings[i].gameObject.AddComponent<MeshFilter>();
                screen.DigitBackings[i].gameObject.AddComponent<VertexColor>();
            }
            return screen;
        }

        /// <summary>The controls tutorial's opening screen: one button that goes on to the practice.</summary>
        private static ControlsTutorialIntro BuildMainControlsTutorialIntro()
        {
            ControlsTutorialIntro screen = Make<ControlsTutorialIntro>("ControlsTutorialIntro");
            Selectable selectable = screen.gameObject.AddComponent<Selectable>();
            Selectable begin = MainSelectable(Child("Begin", screen.gameObject));
            Make<TextMeshPro>("Text", begin.gameObject);
            MainGrid(selectable, 1, begin);
            return screen;
        }

        #endregion
    }
}
