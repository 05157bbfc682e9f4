// The player's in-game manual: the setup room's manual holdable, the InGameManual prefab, the interactive manual (blank pages), the second-screen manual and the stand-alone manual scene.
using EngineStandIn;
using TMPro;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Interactive manual

        /// <summary>The stand-alone manual scene (InteractiveManualTestBootstrap); no code loads it by name.</summary>
        public const string ManualTestScene = "interactiveManualTestScene";

        /// <summary>The manual's pages: their name terms and their (blank) textures' terms.</summary>
        public const int ManualPageCount = 23;

        private static void RegisterManual()
        {
            Engine.RegisterScene(ManualTestScene, BuildManualTestScene);
            Engine.RegisterPrefab("PC/Prefabs/SecondScreenManager", BuildSecondScreenManager);
            Engine.RegisterPrefab("All/Prefabs/SecondScreenManager", BuildSecondScreenManager);
        }

        /// <summary>The manual's texture term of a page (its blank texture's name).</summary>
        public static string ManualPageTextureTerm(int index)
        {
            return "ManualPage" + (index + 1).ToString("00");
        }

        /// <summary>The setup room's manual: a holdable whose cover opens on pickup and whose one button opens the manual.</summary>
        private static ManualHoldable BuildManualHoldable()
        {
            ManualHoldable manual = MainHoldable<ManualHoldable>("ManualHoldable");
            manual.gameObject.AddComponent<Animator>();
            manual.Title = MainText<TypewrittenText>("Title", manual.gameObject);
            manual.ContinueButton = MainSelectable(Child("Continue", manual.gameObject));
            MainGrid(manual.GetComponent<Selectable>(), 1, manual.ContinueButton);
            return manual;
        }

        /// <summary>The setup stage's InGameManual prefab, which builds its interactive manual as it wakes.</summary>
        private static InGameManual BuildInGameManual()
        {
            InGameManual manual = Make<InGameManual>("InGameManual");
            manual.InteractiveManualPrefab = BuildInteractiveManual().gameObject;
            // The camera that draws the manual (the marketing screenshots find it by name).
            Make<Camera>("SecondScreenOrthoCamera", manual.gameObject).orthographic = true;
            return manual;
        }

        /// <summary>
        /// The interactive manual: the thumbnail grid and the large page view (inactive until the manual wakes them),
        /// the help overlay and hint bar, and one blank page material with its texture term per page.
        /// </summary>
        private static InteractiveManual BuildInteractiveManual()
        {
            InteractiveManual manual = Make<InteractiveManual>("InteractiveManual");
            for (int i = 0; i < ManualPageCount; i++)
            {
                Material page = Blank();
                page.mainTexture = new Texture2D(2, 2);
                page.mainTexture.name = ManualPageTextureTerm(i);
                manual.ManualPageMaterials.Add(page);
                manual.ManualPageTextureTerms.Add(ManualPageTextureTerm(i));
            }

            InteractiveManualGridView grid = Make<InteractiveManualGridView>("GridView", manual.gameObject);
            grid.gameObject.AddComponent<Selectable>();
            grid.ThumbnailsParent = Child("Thumbnails", grid.gameObject);
            grid.PageNameLabel = Make<TextMeshPro>("PageName", grid.gameObject);
            grid.PageNameLabel.gameObject.AddComponent<I2.Loc.Localize>();
            grid.ModManualWarning = Child("ModManualWarning", grid.gameObject);
            grid.ModManualButton = Make<Selectable>("ModManualButton", grid.gameObject);
            for (int i = 0; i < ManualPageCount; i++)
            {
                grid.PageNameTerms.Add("Manual/page" + (i + 1));
            }
            ManualPageThumbnail thumbnail = Make<ManualPageThumbnail>("Thumbnail");
            thumbnail.gameObject.AddComponent<MeshRenderer>();
            thumbnail.gameObject.AddComponent<Selectable>();
            thumbnail.gameObject.AddComponent<I2.Loc.Localize>();
            grid.ThumbnailPrefab = thumbnail;
            grid.gameObject.SetActive(false);
            manual.GridView = grid;

            InteractiveManualLargePageView large = Make<InteractiveManualLargePageView>("LargePageView", manual.gameObject);
            large.ParentSelectable = large.gameObject.AddComponent<Selectable>();
            large.Selectable = Make<Selectable>("Page", large.gameObject);
            MainGrid(large.ParentSelectable, 1, large.Selectable);
            large.PageSingleScalePivot = Child("PageSingleScalePivot", large.gameObject);
            large.PageSingle = ManualPage("PageSingle", large.PageSingleScalePivot);
            large.SideBySidePanning = Child("SideBySidePanning", large.gameObject);
            large.SideBySidePivot = Child("SideBySidePivot", large.SideBySidePanning);
            large.PageLeftPivot = Child("PageLeftPivot", large.SideBySidePivot);
            large.PageLeft = ManualPage("PageLeft", large.PageLeftPivot);
            large.PageRightPivot = Child("PageRightPivot", large.SideBySidePivot);
            large.PageRight = ManualPage("PageRight", large.PageRightPivot);
            large.gameObject.SetActive(false);
            manual.LargePageView = large;

            manual.HelpOverlay = Make<HelpOverlay>("HelpOverlay", manual.gameObject);
            manual.HelpOverlay.gameObject.AddComponent<MenuAnimateOutLocalPositionDefaultEase>().RelativeEndPosition = Vector3.zero;
            manual.HelpOverlay.TwoPageViewObjectsStandalone = new GameObject[] { Child("TwoPageView", manual.HelpOverlay.gameObject) };
            manual.HelpOverlay.NoTwoPageViewObjectsStandalone = new GameObject[] { Child("NoTwoPageView", manual.HelpOverlay.gameObject) };
            manual.HelpOverlay.KeyboardStandalone = new GameObject[] { Child("Keyboard", manual.HelpOverlay.gameObject) };
            manual.HelpOverlay.GamepadObjectsStandalone = new GameObject[] { Child("Gamepad", manual.HelpOverlay.gameObject) };

            manual.HelpHUD = Make<HelpHUD>("HelpHUD", manual.gameObject);
            manual.HelpHUD.AnimateOut = manual.HelpHUD.gameObject.AddComponent<MenuAnimateOutLocalPositionDefaultEase>();
            manual.HelpHUD.KeyboardSandalone = new GameObject[] { Child("Keyboard", manual.HelpHUD.gameObject) };
            manual.HelpHUD.GamepadObjectsSandalone = new GameObject[] { Child("Gamepad", manual.HelpHUD.gameObject) };
            return manual;
        }

        /// <summary>A large page: a renderer whose texture the page's texture term localizes.</summary>
        private static Renderer ManualPage(string name, GameObject parent)
        {
            MeshRenderer page = Make<MeshRenderer>(name, parent);
            page.gameObject.AddComponent<I2.Loc.Localize>();
            return page;
        }

        #endregion

        #region Second screen

        /// <summary>
        /// The second screen (made by the title where the platform has one): its selectable manager, the manual that
        /// waits for the expert's controller, and the controls that drive it.
        /// </summary>
        private static GameObject BuildSecondScreenManager()
        {
            SecondScreenManager manager = Make<SecondScreenManager>("SecondScreenManager");
            manager.SelectableManagerPrefab = Make<SelectableManager>("SelectableManager").gameObject;

            SecondScreenInteractiveManual screen = Make<SecondScreenInteractiveManual>("SecondScreenInteractiveManual");
            screen.InteractiveManualPrefab = BuildInteractiveManual();
            screen.Logo = Child("Logo", screen.gameObject);
            screen.WaitingForVRInstructions = Child("WaitingForVRInstructions", screen.gameObject);
            screen.VRReadyInstructions = Child("VRReadyInstructions", screen.gameObject);
            screen.LoadingOverlayImage = Make<LoadingOverlayImage>("LoadingOverlayImage", screen.gameObject);
            manager.InteractiveManualSecondScreenPrefab = screen;

            SecondScreenControls controls = Make<SecondScreenControls>("SecondScreenControls");
            controls.InteractiveManualControls = controls.gameObject.AddComponent<InteractiveManualControls>();
            manager.SecondScreenControlsPrefab = controls;
            return manager.gameObject;
        }

        #endregion

        #region Stand-alone manual scene

        /// <summary>
        /// The stand-alone manual, run on its own: the game's test-scene bootstrap (settings, platform, input manager), the
        /// mod manager and loading overlay that the manual reads, and the bootstrap wiring a selectable manager and manual
        /// controls to a manual.
        /// </summary>
        private static void BuildManualTestScene()
        {
            Make<TestSceneBootstrap>("TestSceneBootstrap");
            Make<ModManager>("ModManager");
            Object.Instantiate(Resources.Load<GameObject>("All/Prefabs/LoadingOverlay"));
            // The controls read a press before the bootstrap's hand-over clears the input state in the same frame.
            InteractiveManualControls controls = Make<InteractiveManualControls>("InteractiveManualControls");
            InteractiveManualTestBootstrap bootstrap = Make<InteractiveManualTestBootstrap>("InteractiveManualTestBootstrap");
            bootstrap.SelectableManager = Make<SelectableManager>("SelectableManager", bootstrap.gameObject);
            bootstrap.InteractiveManualControls = controls;
            GameObject manual = Engine.BuildAsset(() => BuildInteractiveManual().gameObject);
            bootstrap.InteractiveManual = Object.Instantiate(manual).GetComponent<InteractiveManual>();
        }

        #endregion
    }
}
