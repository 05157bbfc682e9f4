// The player's language screens (list and confirm): prefab assets for the menu manager that shows them.
using EngineStandIn;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Language screens

        /// <summary>The language list (MenuManager.LanguageScreenPrefab), as a template asset.</summary>
        public static LanguageScreen LanguageScreenAsset()
        {
            return Engine.BuildAsset(BuildLanguageScreen).GetComponent<LanguageScreen>();
        }

        /// <summary>The language confirmation (MenuManager.LanguageConfirmScreenPrefab), as a template asset.</summary>
        public static LanguageConfirmScreen LanguageConfirmScreenAsset()
        {
            return Engine.BuildAsset(BuildLanguageConfirmScreen).GetComponent<LanguageConfirmScreen>();
        }

        private static GameObject BuildLanguageScreen()
        {
            LanguageScreen screen = Make<LanguageScreen>("LanguageScreen");
            screen.gameObject.AddComponent<Selectable>();
            screen.MaxItems = 16;
            screen.HorizontalSpacing = 0.1f;
            screen.VerticalSpacing = 0.05f;
            screen.ButtonRoot = Child("Buttons", screen.gameObject).transform;
            GameObject cancelRow = Make<MenuAnimateInFadeChildren>("CancelRow", screen.gameObject).gameObject;
            screen.CancelButton = Make<Selectable>("CancelButton", cancelRow);
            Text("Cancel", screen.CancelButton.gameObject);

            LanguageSelectButton button = Make<LanguageSelectButton>("LanguageSelectButton");
            button.gameObject.AddComponent<Selectable>();
            button.gameObject.AddComponent<MenuAnimateInFadeChildren>();
            button.Label = Text("Label", button.gameObject);
            screen.LanguageSelectButtonPrefab = button;
            return screen.gameObject;
        }

        private static GameObject BuildLanguageConfirmScreen()
        {
            LanguageConfirmScreen screen = Make<LanguageConfirmScreen>("LanguageConfirmScreen");
            Selectable buttons = screen.gameObject.AddComponent<Selectable>();
            screen.CancelButton = Make<Selectable>("CancelButton", screen.gameObject);
            Text("Cancel", screen.CancelButton.gameObject);
            screen.ContinueButton = Make<Selectable>("ContinueButton", screen.gameObject);
            Text("Continue", screen.ContinueButton.gameObject);
            buttons.Children = new Selectable[] { screen.CancelButton, screen.ContinueButton };
            buttons.ChildRowLength = 2;
            buttons.DefaultSelectableIndex = 1;
            screen.CancelButton.Parent = buttons;
            screen.ContinueButton.Parent = buttons;
            return screen.gameObject;
        }

        #endregion
    }
}
