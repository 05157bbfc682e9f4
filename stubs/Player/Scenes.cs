// The player's scenes and prefabs: plain GameObject trees holding the game's own components, registered by name and path.
using System.Reflection;
using EngineStandIn;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        public const string FirstScene = "preloaderScene";

        /// <summary>The game's own assembly (Assembly-CSharp).</summary>
        public static Assembly GameAssembly
        {
            get { return typeof(Preloader).Assembly; }
        }

        /// <summary>Registers every scene and prefab; false while the first scene cannot be built yet.</summary>
        public static bool Register()
        {
            Engine.RegisterScene(FirstScene, BuildPreloaderScene);
            Engine.RegisterPrefab("All/Prefabs/KTInputManager", BuildInputManager);
            Engine.RegisterPrefab("All/Prefabs/KTPlayerController", BuildPlayerController);
            Engine.RegisterPrefab("All/Prefabs/FixedCameraRig", BuildFixedCameraRig);
            Engine.RegisterPrefab("All/Prefabs/DemoCamera", () => Make<Camera>("DemoCamera").gameObject);
            RegisterTitle();
            RegisterMain();
            RegisterGameplay();
            RegisterModManager();
            RegisterInput();
            return true;
        }

        #region Helpers

        /// <summary>A new GameObject holding T, under the parent when one is given.</summary>
        public static T Make<T>(string name, GameObject parent = null) where T : Component
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            return go.AddComponent<T>();
        }

        /// <summary>
        /// The text with the Localize component through which the game sets its term, as the engine's prefabs carry it;
        /// a term given is the one the prefab holds.
        /// </summary>
        public static T Localized<T>(T text, string term = null) where T : Component
        {
            text.gameObject.AddComponent<I2.Loc.Localize>().mTerm = term ?? string.Empty;
            return text;
        }

        public static GameObject Child(string name, GameObject parent)
        {
            return Make<Transform>(name, parent).gameObject;
        }

        /// <summary>A plain material: missing art is blank.</summary>
        public static Material Blank()
        {
            return new Material(Shader.Find("Standard"));
        }

        #endregion

        #region Start

        private static void BuildPreloaderScene()
        {
            Preloader preloader = Make<Preloader>("Preloader");
            preloader.TitleLogo = Child("TitleLogo", preloader.gameObject);
            preloader.ArtOffsetOverride = Make<VRTransformOverride>("ArtOffset", preloader.gameObject);
        }

        private static GameObject BuildInputManager()
        {
            KTInputManager input = Make<KTInputManager>("KTInputManager");
            input.SelectableManagerPrefab = Make<SelectableManager>("SelectableManager").gameObject;
            input.InGameManualControlsPrefab = Make<InteractiveManualControls>("InGameManualControls").gameObject;
            input.GamepadControlsPrefab = Make<GamepadControls>("GamepadControls").gameObject;
            MouseControls mouse = Make<MouseControls>("MouseControls");
            mouse.Cursor = BuildMouseCursor(mouse.gameObject);
            input.MouseControlsPrefab = mouse.gameObject;
            return input.gameObject;
        }

        private static GameObject BuildPlayerController()
        {
            PlayerController player = Make<PlayerController>("KTPlayerController");
            player.FloatingHoldableTargetTransform = Make<HoldableTarget>("FloatingHoldableTarget", player.gameObject);
            return player.gameObject;
        }

        private static GameObject BuildFixedCameraRig()
        {
            FixedCameraRig rig = Make<FixedCameraRig>("FixedCameraRig");
            rig.YawControl = Child("Yaw", rig.gameObject).transform;
            rig.PitchControl = Child("Pitch", rig.YawControl.gameObject).transform;
            rig.AnimationRotationControl = Child("AnimationRotation", rig.PitchControl.gameObject).transform;
            rig.CenterCamera = Make<Camera>("CenterCamera", rig.AnimationRotationControl.gameObject);
            rig.CenterCamera.tag = "MainCamera";
            rig.NonVROrthoCameraPrefab = Make<Camera>("NonVROrthoCamera");
            rig.NonVROrthoCameraPrefab.orthographic = true;
            return rig.gameObject;
        }

        #endregion
    }
}
