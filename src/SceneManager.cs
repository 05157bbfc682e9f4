/*
 * Runs one scene's top-level flow between the unlock, mod manager, setup, gameplay and post-game
 * phases, and registers itself in a static Instance so other code can request transitions. On
 * Awake a coroutine waits for record data and instantiates whichever state prefabs are assigned.
 * It then applies the sound and graphics settings and picks the first phase. Every transition goes
 * through FadeOut and FadeIn on a shared screen fader and music fade. CurrentState is set to
 * Transitioning while a fade or scene load is pending, and Exit, BombDefused and the
 * engagement-screen request check it to drop overlapping requests. Entering gameplay, the mod
 * manager or a reset loads another scene rather than switching in place, and save data is written
 * before several of those loads.
 */
using System;
using System.Collections;
using Assets.Scripts;
using Events;
using Assets.Scripts.Leaderboards;
using Assets.Scripts.Missions;
using Assets.Scripts.Platform;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using Assets.Scripts.Services;
using Assets.Scripts.Settings;
using Assets.Scripts.Stats;
using Assets.Scripts.Tournaments;
using Assets.Scripts.UserManagement;
using Assets.Scripts.Utility;
using BombGame;
using DarkTonic.MasterAudio;
using log4net;
using UnityEngine;

public class SceneManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it is null before this object wakes and after
        /// it is destroyed.
        /// </summary>
        public static SceneManager Instance { get; protected set; }

        public PlayerController PlayerController { get; protected set; }

        public Prefabs Prefabs;

        public SceneManager.State CurrentState
        {
            get
            {
                return this.currentState;
            }
            protected set
            {
                // OnGameStateChange is raised before currentState is stored, so handlers that read
                // CurrentState still see the old state. A handler that throws is logged and
                // swallowed, so the state still changes.
                try
                {
                    if (GameEvents.OnGameStateChange != null)
                    {
                        GameEvents.OnGameStateChange(value);
                    }
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat("Exception OnGameStateChange: {0}\n{1}", new object[]
                    {
                            ex.Message,
                            ex.StackTrace
                    });
                }
                this.currentState = value;
            }
        }

        public SetupState SetupState { get; protected set; }

        public ModManagerState ModManagerState { get; protected set; }

        public GameplayState GameplayState { get; protected set; }

        public PostGameState PostGameState { get; protected set; }

        public UnlockState UnlockState { get; protected set; }

        public Room CurrentRoom
        {
            get
            {
                Room result = null;
                // Checks the states in a fixed priority order (gameplay, setup, unlock, post game,
                // mod manager) and returns the first room whose object is active in the hierarchy.
                // If both the gameplay and setup rooms are active, the gameplay room wins. It
                // returns null when no state exists or no room is active.
                if (this.GameplayState != null && this.GameplayState.Room != null && this.GameplayState.Room.gameObject.activeInHierarchy)
                {
                    result = this.GameplayState.Room;
                }
                else if (this.SetupState != null && this.SetupState.Room != null && this.SetupState.Room.gameObject.activeInHierarchy)
                {
                    result = this.SetupState.Room.GetComponent<Room>();
                }
                else if (this.UnlockState != null && this.UnlockState.Room != null && this.UnlockState.Room.activeInHierarchy)
                {
                    result = this.UnlockState.Room.GetComponent<Room>();
                }
                else if (this.PostGameState != null && this.PostGameState.Room != null && this.PostGameState.Room.gameObject.activeInHierarchy)
                {
                    result = this.PostGameState.Room.GetComponent<Room>();
                }
                else if (this.ModManagerState != null && this.ModManagerState.Room != null && this.ModManagerState.Room.gameObject.activeInHierarchy)
                {
                    result = this.ModManagerState.Room;
                }
                return result;
            }
        }

        public ShadowInfo ShadowInfo
        {
            get
            {
                // Null whenever CurrentRoom is null, so callers must handle a missing shadow
                // setup.
                ShadowInfo result = null;
                Room currentRoom = this.CurrentRoom;
                if (currentRoom != null)
                {
                    result = currentRoom.ShadowInfo;
                }
                return result;
            }
        }

        private void Awake()
        {
            // Starting in Transitioning makes Exit and FadeOutAndReturnToEngagementScreen ignore
            // requests until StartScene has chosen a real state.
            this.CurrentState = SceneManager.State.Transitioning;
            SceneManager.Instance = this;
            this.PlayerController = AbstractPlatformUtil.Instance.PlayerController;
            base.StartCoroutine(this.Load());
        }

        protected void OnDestroy()
        {
            SceneManager.Instance = null;
        }

        private IEnumerator Load()
        {
            // Tracks whether the loop below yielded, so the scene always waits at least one frame
            // before StartScene, whether or not records needed time to initialize.
            bool hasWaitedAFrame = false;
            MissionManager.Instance.Initialize();
            RecordManager.Instance.Initialize();
            while (!RecordManager.Instance.Initialized)
            {
                hasWaitedAFrame = true;
                yield return 0;
            }
            // States are created only after records report Initialized, and services are told data
            // is loaded only after that.
            this.CreateGameStates();
            AbstractServices.Instance.OnDataLoaded();
            if (AbstractServices.Instance.SupportsBulkLeaderboardSubmission())
            {
                LeaderboardBulkSubmissionWorker leaderboardBulkSubmissionWorker = new LeaderboardBulkSubmissionWorker();
                leaderboardBulkSubmissionWorker.SubmitAllUnreportedScores();
            }
            this.UpdateSoundSettings(false);
            this.UpdateGraphicsSettings();
            if (!hasWaitedAFrame)
            {
                yield return 0;
            }
            this.StartScene();
            yield break;
        }

        private void CreateGameStates()
        {
            logger.Info("Creating game states...");
            // Each state is created only if its prefab is assigned. It is spawned at the origin,
            // parented to this object and reset to unit scale. An unassigned prefab leaves its
            // property null, which CurrentRoom and StartScene treat as an absent state.
            if (this.UnlockStatePrefab)
            {
                this.UnlockState = Instantiate(this.UnlockStatePrefab, Vector3.zero, Quaternion.identity).GetComponent<UnlockState>();
                this.UnlockState.transform.parent = base.transform;
                this.UnlockState.transform.localScale = Vector3.one;
            }
            if (this.SetupStatePrefab)
            {
                this.SetupState = Instantiate(this.SetupStatePrefab, Vector3.zero, Quaternion.identity).GetComponent<SetupState>();
                this.SetupState.transform.parent = base.transform;
                this.SetupState.transform.localScale = Vector3.one;
            }
            if (this.GameplayStatePrefab)
            {
                this.GameplayState = Instantiate(this.GameplayStatePrefab, Vector3.zero, Quaternion.identity).GetComponent<GameplayState>();
                this.GameplayState.transform.parent = base.transform;
                this.GameplayState.transform.localScale = Vector3.one;
            }
            if (this.PostGameStatePrefab)
            {
                this.PostGameState = Instantiate(this.PostGameStatePrefab, Vector3.zero, Quaternion.identity).GetComponent<PostGameState>();
                this.PostGameState.transform.parent = base.transform;
                this.PostGameState.transform.localScale = Vector3.one;
            }
            if (this.ModManagerStatePrefab)
            {
                this.ModManagerState = Instantiate(this.ModManagerStatePrefab, Vector3.zero, Quaternion.identity).GetComponent<ModManagerState>();
                this.ModManagerState.transform.parent = base.transform;
                this.ModManagerState.transform.localScale = Vector3.one;
            }
        }

        private void StartScene()
        {
            // True for every branch except starting directly in gameplay, and it chooses between
            // the setup and gameplay hardware levels at the end.
            bool useSetupHardwareLevels = true;
            // The full unlock sequence is shown if any of these holds: the current bomb class is
            // locked on a platform needing verification, the game overview was never watched, or
            // an available controls tutorial was never completed.
            if (this.UnlockState && ((!ProgressionManager.Instance.HasUnlockedCurrentBombClass() && AbstractPlatformUtil.Instance.RequiresVerificationScreen()) || !ProgressionManager.Instance.HasWatchedGameOverview() || (!ProgressionManager.Instance.HasCompletedControlsTutorial() && AbstractPlatformUtil.Instance.IsControlsTutorialAvailable())))
            {
                this.EnterUnlockState(global::UnlockState.DisplayType.AllApplicableScreens);
            }
            else if (this.UnlockState && DemoManager.Instance.Settings.AlwaysShowControlsTutorial && AbstractPlatformUtil.Instance.IsControlsTutorialAvailable())
            {
                this.EnterUnlockState(global::UnlockState.DisplayType.Controls);
            }
            else if (this.ModManagerState)
            {
                this.EnterModManagerState();
            }
            else if (this.SetupState)
            {
                this.EnterSetupState();
            }
            else
            {
                useSetupHardwareLevels = false;
                this.FadeIn(this.GameplayState.FadeInTime, null);
                this.CurrentState = SceneManager.State.Gameplay;
                this.GameplayState.EnterState();
            }
            if (useSetupHardwareLevels)
            {
                AbstractPlatformUtil.Instance.SetHardwareLevelsSetup();
            }
            else
            {
                AbstractPlatformUtil.Instance.SetHardwareLevelsGameplay();
            }
            // Lets Update start ticking services only once a state has been entered.
            this.sceneStarted = true;
        }

        public void EnterUnlockState(UnlockState.DisplayType type)
        {
            this.CurrentState = SceneManager.State.Unlock;
            this.UnlockState.EnterState(type);
            // EnterState runs before the fade starts, and EnterTransitionComplete runs only after
            // the fade-in finishes.
            this.FadeIn(this.UnlockState.FadeInTime, delegate
            {
                this.UnlockState.EnterTransitionComplete();
            });
        }

        public void EnterUnlockStateFromSetup(UnlockState.DisplayType type)
        {
            this.SetupState.PrepareForExitState();
            // The language-select screen uses the setup's quick fade, and every other unlock
            // screen uses its normal fade-out time.
            float fadeOutTime = (type == global::UnlockState.DisplayType.LanguageSelect) ? this.SetupState.FadeQuickTime : this.SetupState.FadeOutTime;
            this.FadeOut(fadeOutTime, delegate
            {
                // The state switches only inside the fade-out callback, so CurrentState stays
                // Setup while the screen fades to black.
                this.CurrentState = SceneManager.State.Unlock;
                this.SetupState.ExitState();
                this.UnlockState.EnterState(type);
                this.FadeIn(this.UnlockState.FadeInTime, delegate
                {
                    this.UnlockState.EnterTransitionComplete();
                });
            });
        }

        public void EnterModManagerState()
        {
            this.CurrentState = SceneManager.State.ModManager;
            this.ModManagerState.EnterState();
            this.FadeIn(this.ModManagerState.FadeInTime, delegate
            {
                this.ModManagerState.EnterTransitionComplete();
            });
        }

        public void EnterModManagerStateFromSetup()
        {
            // Marked Transitioning at once because the callback loads another scene instead of
            // entering a state here. Data is saved before that load.
            this.CurrentState = SceneManager.State.Transitioning;
            this.SetupState.PrepareForExitState();
            LoadingOverlay.Instance.Enable();
            this.FadeOut(this.SetupState.FadeOutTime, delegate
            {
                this.SaveData();
                this.SetupState.ExitState();
                AbstractPlatformUtil.Instance.GetSceneLoader().LoadScene("modManagerScene");
            });
        }

        public void EnterSetupState()
        {
            this.CurrentState = SceneManager.State.Setup;
            // UnlockState may be null when its prefab was not assigned, so it is exited only if
            // present.
            if (this.UnlockState)
            {
                this.UnlockState.ExitState();
            }
            this.SaveData();
            // SetupState.EnterState is called right after the fade starts rather than in a
            // completion callback, so setup runs while the screen is still fading in.
            this.FadeIn(this.SetupState.FadeInTime, null);
            this.SetupState.EnterState();
        }

        public void EnterGameplayState(bool isRetry)
        {
            this.CurrentState = SceneManager.State.Transitioning;
            // A retry uses this fixed 2 seconds. A first entry uses the setup's fade-out time and
            // tells setup to prepare to exit.
            float fadeTime = 2f;
            if (!isRetry)
            {
                this.SetupState.PrepareForExitState();
                fadeTime = this.SetupState.FadeOutTime;
            }
            LoadingOverlay.Instance.Enable();
            this.FadeOut(fadeTime, delegate
            {
                if (isRetry)
                {
                    // Only a retry saves here. The first entry relies on the save already made
                    // when setup was entered.
                    this.SaveData();
                }
                if (!isRetry)
                {
                    this.SetupState.ExitState();
                }
                AbstractPlatformUtil.Instance.SetHardwareLevelsLoading();
                // Retries and VR mode load the gameplay scene directly, and everything else goes
                // through the gameplay loading scene.
                if (isRetry || AbstractPlatformUtil.Instance.IsVRMode())
                {
                    AbstractPlatformUtil.Instance.GetSceneLoader().LoadScene("gameplayScene");
                }
                else
                {
                    AbstractPlatformUtil.Instance.GetSceneLoader().LoadScene("gameplayLoadingScene");
                }
            });
        }

        public void EnterPostGameState(float fadeOutDelay, float fadeOutTime, float fadeInDelay, float fadeInTime, bool success, Action onFadeOutComplete = null)
        {
            this.CurrentState = SceneManager.State.Transitioning;
            // Default ending: run the caller's callback, switch to PostGame, exit gameplay, enter
            // post game with the success flag, and then fade in over fadeInTime.
            Action fadeInDelegate = delegate
            {
                if (onFadeOutComplete != null)
                {
                    onFadeOutComplete();
                }
                this.CurrentState = SceneManager.State.PostGame;
                this.GameplayState.ExitState();
                this.PostGameState.EnterState(success);
                this.FadeIn(fadeInTime, null);
            };
            // When a tournament is running and its post-game screen is skipped, the round is
            // finalized and the next turn started instead. ReturnToSetupState then reloads the
            // main scene, and fadeInTime goes unused.
            if (TournamentManager.Instance.IsRunningTournament() && DemoManager.Instance.Settings.SkipTournamentPostGame)
            {
                fadeInDelegate = delegate
                {
                    if (onFadeOutComplete != null)
                    {
                        onFadeOutComplete();
                    }
                    RecordManager.Instance.FinalizeRound();
                    TournamentManager.Instance.CurrentTournament.StartNextTurn();
                    this.ReturnToSetupState();
                };
            }
            // Timeline: wait fadeOutDelay, fade out over fadeOutTime, wait fadeInDelay, then run
            // fadeInDelegate. A delay of zero or less starts the fade within this call. For a
            // defuse (6, 3, 1, 2) the screen is black about 9 seconds after the call and post game
            // appears at about 10 seconds.
            if (fadeOutDelay <= 0f)
            {
                this.FadeOut(fadeOutTime, new VoidDelegate(() =>
                {
                    this.StartCoroutine(Util.PerformDelegateAfterDelayRoutine(fadeInDelay, fadeInDelegate));
                }));
            }
            else
            {
                this.StartCoroutine(Util.PerformDelegateAfterDelayRoutine(fadeOutDelay, new Action(() =>
                {
                    this.FadeOut(fadeOutTime, new VoidDelegate(() =>
                    {
                        this.StartCoroutine(Util.PerformDelegateAfterDelayRoutine(fadeInDelay, fadeInDelegate));
                    }));
                })));
            }
        }

        public void SaveData()
        {
            // Writes progression, then records, then stats. Setup entry, the mod manager exit and
            // gameplay retries call this before moving on.
            ProgressionManager.Instance.WriteProgressionSaveData();
            RecordManager.Instance.WriteRecordsSaveData();
            StatsManager.Instance.WriteStatsSaveData();
        }

        public void QuitGame()
        {
            // Unlike Exit, this has no Transitioning guard and does not restore the quality level.
            // It fades out over RapidFadeInTime and then calls Application.Quit.
            this.CurrentState = SceneManager.State.Transitioning;
            this.FadeOut(this.RapidFadeInTime, delegate
            {
                Application.Quit();
            });
        }

        private void Update()
        {
            // Services are ticked only after StartScene has run.
            if (this.sceneStarted)
            {
                AbstractServices.Instance.OnUpdate();
            }
        }

        public void FadeIn(float fadeTime, VoidDelegate onComplete = null)
        {
            logger.Info("Fading in...");
            // The music starts rising to full volume 0.1 seconds after the call, while the loading
            // overlay is hidden at once. onComplete is handed to the screen fader.
            base.StartCoroutine(this.FadeInMusicRoutine(fadeTime));
            LoadingOverlay.Instance.Disable();
            ScreenFaderUtil.StateChangeFader.FadeIn(Color.black, fadeTime, false, onComplete);
        }

        protected IEnumerator FadeInMusicRoutine(float fadeTime)
        {
            yield return new WaitForSeconds(0.1f);
            MusicManager.Instance.FadeToVolume(1f, fadeTime);
            yield break;
        }

        public void FadeOut(float fadeTime, VoidDelegate onComplete = null)
        {
            logger.Info("Fading out...");
            // The music fade is 0.1 seconds shorter than the screen fade, so with a 0.5 second
            // fade the music goes silent after 0.4 seconds, before the screen turns fully black.
            MusicManager.Instance.FadeToVolume(0f, fadeTime - 0.1f);
            ScreenFaderUtil.StateChangeFader.FadeToBlack(fadeTime, true, onComplete);
        }

        public void ReturnToSetupState()
        {
            LoadingOverlay.Instance.Enable();
            // The music is faded down separately only when leaving gameplay. The restart then
            // fades to black over RapidFadeInTime with no delays and reloads the main scene rather
            // than re-entering setup in place.
            if (this.CurrentState == SceneManager.State.Gameplay)
            {
                MusicManager.Instance.FadeToVolume(0f, this.RapidFadeInTime);
            }
            this.FadeOutAndRestart(this.RapidFadeInTime, 0f, 0f);
        }

        public void BombDefused(Action onCompletedWithoutExplosion)
        {
            // Ignored unless in Gameplay. EnterPostGameState switches to Transitioning at once, so
            // repeated defuse reports after the first are dropped.
            if (this.CurrentState == SceneManager.State.Gameplay)
            {
                this.EnterPostGameState(6f, 3f, 1f, 2f, true, onCompletedWithoutExplosion);
            }
        }

        public void BombExploded()
        {
            // Stops every coroutine this object started, including a pending defuse timeline or
            // music fade-in, so an explosion overrides a defuse already in progress. The zero
            // delay and fade-out go straight to black, then post game follows 4 seconds later.
            this.StopAllCoroutines();
            this.EnterPostGameState(0f, 0f, 4f, 2f, false, null);
        }

        public void FadeOutAndRestart(float fadeDuration, float delay, float restartDelay)
        {
            this.CurrentState = SceneManager.State.Transitioning;
            // Sequence: wait delay, fade to black over fadeDuration, wait restartDelay, and then
            // ResetGame loads MainSceneName.
            base.StartCoroutine(this.DelayedFadeOutRoutine(fadeDuration, delay, restartDelay, delegate
            {
                this.ResetGame();
            }));
        }

        protected IEnumerator DelayedFadeOutRoutine(float fadeDuration, float delay, float completionDelay, VoidDelegate onComplete)
        {
            // A delay of zero or less skips the wait entirely and fades out on the first step of
            // the coroutine.
            if (delay > 0f)
            {
                logger.InfoFormat("Waiting {0} seconds before fade out...", new object[]
                {
                    delay
                });
                yield return new WaitForSeconds(delay);
            }
            logger.Info("Fading out...");
            ScreenFaderUtil.StateChangeFader.FadeToBlack(fadeDuration, true, delegate
            {
                logger.InfoFormat("Waiting {0} seconds before completing fade...", completionDelay);
                // The completion delay starts only after the fade-to-black reports completion, so
                // the total time is delay plus fade plus completionDelay.
                base.StartCoroutine(Util.PerformDelegateAfterDelayRoutine(completionDelay, delegate
                {
                    onComplete();
                }));
            });
            yield break;
        }

        public void ResetGame()
        {
            logger.Info("Resetting game!");
            // Audio is stopped and the loading hardware levels are set before the main scene is
            // loaded again.
            MasterAudio.StopMixer();
            AbstractPlatformUtil.Instance.SetHardwareLevelsLoading();
            AbstractPlatformUtil.Instance.GetSceneLoader().LoadScene(this.MainSceneName);
        }

        public void Exit()
        {
            // Requests arriving during any transition, including one started by an earlier Exit,
            // are ignored.
            if (this.CurrentState != SceneManager.State.Transitioning)
            {
                logger.Info("Fading out and exiting.");
                this.stateBeforeQuitting = this.CurrentState;
                this.CurrentState = SceneManager.State.Transitioning;
                MusicManager.Instance.FadeToVolume(0f, this.RapidFadeInTime - 0.1f);
                ScreenFaderUtil.StateChangeFader.FadeToBlack(this.RapidFadeInTime, true, delegate
                {
                    // Where dynamic quality is supported, the quality level the platform recorded
                    // as original is restored before quitting.
                    if (AbstractPlatformUtil.Instance.IsDynamicQualitySettingsSupported())
                    {
                        QualitySettings.SetQualityLevel(AbstractPlatformUtil.Instance.OriginalQualityLevel);
                    }
                    this.CurrentState = SceneManager.State.Quitting;
                    AbstractPlatformUtil.Instance.QuitApplication();
                });
            }
        }

        public void UpdateSoundSettings(bool menuMusicOnly)
        {
            // Settings hold volumes as 0–100 and are scaled to 0–1, so 75 becomes 0.75. Music goes
            // to MusicManager and the SFX value becomes the MasterAudio master volume.
            float newVol = (float)PlayerSettingsManager.Instance.PlayerSettings.MusicVolume / 100f;
            float masterVolumeLevel = (float)PlayerSettingsManager.Instance.PlayerSettings.SFXVolume / 100f;
            MusicManager.Instance.SetVolume(newVol, menuMusicOnly);
            MasterAudio.MasterVolumeLevel = masterVolumeLevel;
        }

        public void UpdateGraphicsSettings()
        {
            AbstractPlatformUtil.Instance.SetAntiAliasing(PlayerSettingsManager.Instance.PlayerSettings.AntiAliasing);
            if (AbstractPlatformUtil.Instance.IsVRMode())
            {
                // In VR mode the anti-aliasing change is followed by a utility coroutine that runs
                // on this object.
                base.StartCoroutine(Util.FixMirroringBug());
            }
        }

        public void StartMission(string missionId, int seed)
        {
            // These are static fields on GameplayState that the gameplay scene reads after
            // loading. FreeplaySettings is cleared so settings left from an earlier custom mission
            // are not applied.
            GameplayState.MissionToLoad = missionId;
            GameplayState.FreeplaySettings = null;
            GameplayState.BombSeedToUse = seed;
            SceneManager.Instance.EnterGameplayState(false);
        }

        /// <summary>
        /// A custom mission runs as freeplay. Hardcore means exactly one strike is allowed. The
        /// generator's time limit is copied as float seconds.
        /// </summary>
        public void StartCustomMission(Mission mission, int seed)
        {
            // Every custom mission loads under the shared custom mission id, and the Mission
            // object carries its real definition.
            GameplayState.MissionToLoad = ModMission.CUSTOM_MISSION_ID;
            GameplayState.FreeplaySettings = new FreeplaySettings();
            GameplayState.FreeplaySettings.Time = mission.GeneratorSetting.TimeLimit;
            // The module count comes from the generator's component count.
            GameplayState.FreeplaySettings.ModuleCount = mission.GeneratorSetting.GetComponentCount();
            GameplayState.FreeplaySettings.IsHardCore = (mission.GeneratorSetting.NumStrikes == 1);
            GameplayState.CustomMission = mission;
            GameplayState.BombSeedToUse = seed;
            SceneManager.Instance.EnterGameplayState(false);
        }

        public void ResetRoom()
        {
            // Does nothing when no state's room is active.
            if (this.CurrentRoom != null)
            {
                this.CurrentRoom.ResetRoom();
            }
        }

        public void FadeOutAndReturnToEngagementScreen(Action onFadeComplete = null)
        {
            if (this.CurrentState != SceneManager.State.Transitioning)
            {
                this.CurrentState = SceneManager.State.Transitioning;
                MusicManager.Instance.FadeToVolume(0f, this.RapidFadeInTime - 0.1f);
                ScreenFaderUtil.StateChangeFader.FadeToBlack(this.RapidFadeInTime, true, delegate
                {
                    // The caller's callback runs after the screen is black but before the
                    // engagement-screen request.
                    if (onFadeComplete != null)
                    {
                        onFadeComplete();
                    }
                    UserManager.Instance.RequestReturnToEngagementScreen();
                });
            }
        }

        /// <summary>
        /// The five state prefabs are optional. Any left unassigned leave their state null for this
        /// scene.
        /// </summary>
        public GameObject UnlockStatePrefab;

        public GameObject SetupStatePrefab;

        public GameObject ModManagerStatePrefab;

        public GameObject GameplayStatePrefab;

        public GameObject PostGameStatePrefab;

        public GameObject InputManagerPrefab;

        /// <summary>
        /// The scene reloaded by ResetGame for restarts and returns to setup.
        /// </summary>
        public string MainSceneName = "mainScene";

        /// <summary>
        /// Despite its name, this is also the fade-out duration for Exit, QuitGame,
        /// ReturnToSetupState and the engagement-screen return.
        /// </summary>
        public float RapidFadeInTime = 0.5f;

        /// <summary>
        /// Assigned only through CurrentState, so each change in the shown code raises
        /// OnGameStateChange.
        /// </summary>
        protected SceneManager.State currentState;

        protected bool sceneStarted;

        protected bool isResettingOrientation;

        /// <summary>
        /// Holds the state that was current when Exit began its fade.
        /// </summary>
        private SceneManager.State stateBeforeQuitting;

        protected static ILog logger = LogManager.GetLogger(typeof(SceneManager));

        public enum State
        {
            Gameplay,
            Setup,
            PostGame,
            /// <summary>
            /// Marks a pending fade or scene load. Entry methods set it first so that guarded
            /// requests are dropped meanwhile.
            /// </summary>
            Transitioning,
            Unlock,
            ModManager,
            Quitting
        }
    }
