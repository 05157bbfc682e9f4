using System;
using Assets.Scripts.Input;
using Assets.Scripts.Platform.PC;
using log4net;
using UnityEngine;

namespace Assets.Scripts.Platform
{
    /// <summary>
    /// What the running platform can do, and the objects it owns: the player controller and the
    /// scene loader. One instance lives for the whole run on a kept object. The answers here are
    /// those of a PC without a VR headset; a platform subclass overrides what differs.
    /// </summary>
    public abstract class AbstractPlatformUtil : MonoBehaviour
    {
        public enum PlatformSubtypeEnum
        {
            NotApplicable,
            Oculus,
            SteamVR,
            OculusGo,
            OculusQuest,
            GearVR,
            Daydream,
            OSX
        }

        protected static ILog logger = LogManager.GetLogger(typeof(AbstractPlatformUtil));

        protected static AbstractPlatformUtil instance;

        protected AbstractSceneLoader sceneLoader;

        /// <summary>
        /// Raised by ResolutionChanged with the new width, height and full-screen flag.
        /// </summary>
        public event Action<int, int, bool> OnResolutionChange;

        /// <summary>
        /// Raised with the new state when VR is switched on or off while the game runs.
        /// </summary>
        public event Action<bool> OnVRModeChanged;

        /// <summary>
        /// The platform object already in the scene, or a new kept object holding the PC platform.
        /// </summary>
        public static AbstractPlatformUtil Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<AbstractPlatformUtil>();
                    if (instance == null)
                    {
                        instance = new GameObject("PlatformUtil").AddComponent<PCPlatformUtil>();
                    }
                    DontDestroyOnLoad(instance.gameObject);
                }

                return instance;
            }
        }

        /// <summary>
        /// Made by Initialize; null before that.
        /// </summary>
        public PlayerController PlayerController { get; protected set; }

        /// <summary>
        /// Set once LateInitialize has made the scene loader.
        /// </summary>
        public bool IsInitialized { get; protected set; }

        public PlatformSubtypeEnum PlatformSubtype { get; set; }

        /// <summary>
        /// The quality level in force when Initialize ran.
        /// </summary>
        public int OriginalQualityLevel { get; protected set; }

        /// <summary>
        /// The anti-aliasing sample count new player settings start with.
        /// </summary>
        public static int GetDefaultAA()
        {
            return 2;
        }

        /// <summary>
        /// Makes the player controller, once, and keeps it across scene loads.
        /// </summary>
        public virtual void Initialize()
        {
            OriginalQualityLevel = QualitySettings.GetQualityLevel();

            if (PlayerController == null)
            {
                PlayerController = CreatePlayerController();
                DontDestroyOnLoad(PlayerController.gameObject);
            }
        }

        /// <summary>
        /// Makes the scene loader on this object, then reports the platform initialized.
        /// </summary>
        public virtual void LateInitialize()
        {
            if (sceneLoader == null)
            {
                sceneLoader = gameObject.AddComponent<GenericSceneLoader>();
                sceneLoader.Initialize();
            }

            IsInitialized = true;
        }

        public AbstractSceneLoader GetSceneLoader()
        {
            return sceneLoader;
        }

        public void ResolutionChanged(int width, int height, bool fullScreen)
        {
            logger.InfoFormat("Resolution changed to {0}x{1}, full screen: {2}", width, height, fullScreen);
            if (OnResolutionChange != null)
            {
                OnResolutionChange(width, height, fullScreen);
            }
        }

        protected abstract PlayerController CreatePlayerController();

        public abstract AbstractHapticUtil CreateHapticUtil();

        public abstract string GetResourcesPath();

        public abstract bool IsVRMode();

        public abstract bool IsControlTypeSupported(ControlType controlType);

        public abstract void QuitApplication();

        public abstract void SetAntiAliasing(int amount);

        public abstract bool AllowMenuHotkey();

        public abstract bool AreModsSupported();

        public abstract bool IsControlsTutorialAvailable();

        public abstract bool IsElevatorSupported();

        public abstract bool IsInspectRotationSupported();

        public abstract bool IsKeyboardInteractiveManualSupported();

        public abstract bool IsLoadingLanguagesFromFileSupported();

        public abstract bool IsOpeningModFolderLocationsSupported();

        public abstract bool IsSkipTitleScreenSupported();

        /// <summary>
        /// Settings and progress are read before the platform initializes, not after sign-in.
        /// </summary>
        public virtual bool LoadPlayerSettingsAndProgressionImmediately()
        {
            return true;
        }

        /// <summary>
        /// A second screen exists only when the headset is the first one.
        /// </summary>
        public virtual bool IsSecondScreenSupported()
        {
            return IsVRMode();
        }

        public virtual bool IsDynamicQualitySettingsSupported()
        {
            return false;
        }

        public virtual bool IsInGameManualSupported()
        {
            return false;
        }

        public virtual bool IsPlatformMusicPlaying()
        {
            return false;
        }

        public virtual bool RequiresVerificationScreen()
        {
            return true;
        }

        public virtual bool RequiresBombManualWebsiteInVR()
        {
            return true;
        }

        public virtual bool RequiresBombManualWebsiteOnWallPoster()
        {
            return true;
        }

        public virtual bool ShowQuitButton()
        {
            return true;
        }

        public virtual bool ShowChangeUserInDossierMenu()
        {
            return false;
        }

        public virtual bool AllowTitleScreenFollow()
        {
            return true;
        }

        public virtual bool AllowUserChangeOnTitleScreen()
        {
            return false;
        }

        public virtual bool AllowVRInitOnTitleScreen()
        {
            return false;
        }

        public virtual bool AllowGamepadAction2ButtonForControlsSwitch()
        {
            return false;
        }

        public virtual bool AutomaticallyAssignControllers()
        {
            return false;
        }

        public virtual bool ImmediateControlsSwitch()
        {
            return false;
        }

        public virtual bool SwapControllerButtons()
        {
            return false;
        }

        /// <summary>
        /// The legacy layout is the one every setup room has, a mod's room (ModSetupRoom) included.
        /// </summary>
        public virtual bool UseLegacySeupSpawnPoints()
        {
            return true;
        }

        public virtual bool DelayInitialVRFadeIn()
        {
            return false;
        }

        public virtual float GetDelayVRFadeInTime()
        {
            return 1f;
        }

        /// <summary>
        /// Only platforms that support ThreeDOF controls have the prefab.
        /// </summary>
        public virtual GameObject GetThreeDOFControlsPrefab()
        {
            return null;
        }

        public virtual Quaternion ResetInspectRotation()
        {
            return Quaternion.identity;
        }

        /// <summary>
        /// A PC has no controller prompt of its own.
        /// </summary>
        public virtual void PromptForController()
        {
        }

        /// <summary>
        /// VR cannot be started after launch on a PC.
        /// </summary>
        public virtual void SetupVRDevicePostLaunch()
        {
        }

        /// <summary>
        /// A PC does not throttle its processor for loading, setup or gameplay.
        /// </summary>
        public virtual void SetHardwareLevelsLoading()
        {
        }

        public virtual void SetHardwareLevelsSetup()
        {
        }

        public virtual void SetHardwareLevelsGameplay()
        {
        }
    }
}
