/*
 * Runs one gameplay round in the gameplay room. Awake builds a hidden room, a pace maker and a
 * bomb generator. EnterState resolves the mission, spawns the bomb with a random or fixed seed,
 * wires the bomb, dossier and any mod holdables into the room's selectable grid, then starts the
 * StartRound coroutine. That coroutine reveals the timer, turns on the lights and components, and
 * starts every bomb's timer. OnBombSolved and OnDetonate end the round through OnRoundEnd, which
 * freezes the real-time clock used by GetElapsedRealTime. ExitState hides the room and bombs and
 * releases input.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Pacing;
using log4net;
using UnityEngine;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using Assets.Scripts.Settings;
using DarkTonic.MasterAudio;
using BombGame;

public class GameplayState : MonoBehaviour
{
    protected static ILog Logger = LogManager.GetLogger("State");

    /// <summary>
    /// Static inputs for the next round, read by Awake and EnterState, so they must be set before
    /// this component wakes or enters its state.
    /// </summary>
    public static FreeplaySettings FreeplaySettings;
    public static string MissionToLoad; // The ID of the mission to load in the gameplay scene
    public static Mission CustomMission;
    /// <summary>
    /// Invoked once per round, when the ceiling lights come on in StartRound.
    /// </summary>
    public static Action OnLightsOnEvent;
    public static GameObject GameplayRoomPrefabOverride;

    // -1 is randomized. Any other number will set the static bomb seed for the next round.
    public static int BombSeedToUse = -1;

    /// <summary>
    /// Replaced in EnterState only when MissionToLoad is non-empty; otherwise the value already
    /// assigned here is used.
    /// </summary>
    public Mission Mission;

    public ObjectPool GameplayRoomPool;
    public float FadeInTime = 2;
    public float FadeOutTime = 2;

    public bool RoundStarted { get; protected set; }
    public List<Bomb> Bombs { get; protected set; }
    /// <summary>
    /// The first bomb in the list stands for the whole round: its timer drives the reveal, time
    /// scaling and the recorded result.
    /// </summary>
    public Bomb Bomb {
        get {
            if (Bombs != null && Bombs.Count > 0)
            {
                return Bombs[0];
            }
            else
            {
                return null;
            }
        }
    }
    public GameplayRoom Room { get; protected set; }

    protected GameObject roomGO;
    /// <summary>
    /// Null until the round starts or ends; GetElapsedRealTime reads them to pick which interval to
    /// report.
    /// </summary>
    protected float? realTimeRoundStart;
    protected float? realTimeRoundEnd;
    protected GameObject lightBulb;

    protected PaceMaker paceMaker;
    protected BombGenerator bombGenerator;

    // Use this for initialization
    void Awake()
    {
        GameObject GameplayRoomPrefab;
        // A prefab override takes priority over a random pick from the room pool.
        if (GameplayRoomPrefabOverride != null)
        {
            GameplayRoomPrefab = GameplayRoomPrefabOverride;
        }
        else
        {
            GameplayRoomPrefab = GameplayRoomPool.GetRandomObject();
        }
        
        this.roomGO = Instantiate(GameplayRoomPrefab, Vector3.zero, Quaternion.identity);
        this.roomGO.transform.parent = this.transform;
        this.roomGO.transform.localScale = Vector3.one;

        this.lightBulb = GameObject.Find("LightBulb");
        // The room stays inactive until EnterState.
        this.roomGO.SetActive(false);

        this.paceMaker = new GameObject("PaceMaker").AddComponent<PaceMaker>();
        this.paceMaker.transform.parent = this.transform;
        this.realTimeRoundStart = null;
        this.realTimeRoundEnd = null;

        MusicManager.Instance.LoadRandomGameplayMusic();

        this.bombGenerator = Instantiate(Prefabs.Instance.BombGenerator);
        this.bombGenerator.transform.parent = this.transform;
        // The generator uses the room's own bomb prefab override.
        this.bombGenerator.BombPrefabOverride = this.roomGO.GetComponent<GameplayRoom>().BombPrefabOverride;
        Bombs = new List<Bomb>();
    }

    public void EnterState()
    {
        Logger.Info("Enter GameplayState");

        this.roomGO.SetActive(true);
        this.RoundStarted = false;

        // Load the room
        this.Room = this.roomGO.GetComponent<GameplayRoom>();

        // FREEPLAY_MISSION_ID builds a new random mission from FreeplaySettings, CUSTOM_MISSION_ID
        // uses CustomMission, and any other ID is looked up through MissionManager.
        if (!string.IsNullOrEmpty(MissionToLoad))
        {
            // Load up our mission!
            if (MissionToLoad.Equals(FreeplayMissionGenerator.FREEPLAY_MISSION_ID))
            {
                // Freeplay mission, make a random one
                this.Mission = FreeplayMissionGenerator.Generate(FreeplaySettings);
            }
            else if (MissionToLoad.Equals(ModMission.CUSTOM_MISSION_ID))
            {
                this.Mission = CustomMission;
            }
            else
            {
                // Look in the missions folder
                this.Mission = MissionManager.Instance.GetMission(MissionToLoad);
            }
        }

        // A fresh random seed each round unless BombSeedToUse holds a fixed one.
        System.Random rnd = new System.Random();
        int bombSeed = rnd.Next();
        if (BombSeedToUse != -1)
        {
            bombSeed = BombSeedToUse;
            Logger.InfoFormat("Using custom bomb seed: {0}", BombSeedToUse);
        }

        // Spawn bomb in the appropriate spawn point
        this.SpawnBomb(this.Mission.GeneratorSetting, this.Room.BombSpawnPosition, bombSeed);

        // Set up our selectables for the room
        Selectable roomSelectable = roomGO.GetComponent<Selectable>();
        // The room's selectable children are a row-major grid, so index = row length × Y + X. With
        // a row length of 3, Y 1 and X 2, the bomb goes into slot 5.
        int bombSelectableIndex = (roomSelectable.ChildRowLength * this.Room.BombSpawnPosition.SelectableIndexY) + this.Room.BombSpawnPosition.SelectableIndexX;
        // This needs SpawnBomb above to have added the bomb, or Bomb would be null.
        roomSelectable.Children[bombSelectableIndex] = this.Bomb.GetComponent<Selectable>();
        roomSelectable.DefaultSelectableIndex = bombSelectableIndex;
        int difficultyFolderSelectableIndex = (roomSelectable.ChildRowLength * this.Room.DossierSpawn.SelectableIndexY) + this.Room.DossierSpawn.SelectableIndexX;
        roomSelectable.Children[difficultyFolderSelectableIndex] = this.Room.MainMenu.Selectable;

        // Mod holdables are matched to spawn points in order; once the points run out, the
        // remaining holdables are not spawned.
        if (ModManager.Instance.AreModsEnabled())
        {
            int holdableSpawnPointIndex = 0;
            foreach (ModHoldable ModHoldable in ModManager.Instance.GetGameplayRoomHoldables())
            {
                if (holdableSpawnPointIndex >= this.Room.HoldableSpawnPoints.Count)
                {
                    break;
                }

                HoldableSpawnPoint holdableSpawnPoint = this.Room.HoldableSpawnPoints[holdableSpawnPointIndex];

                // Prefab has to be spawned at the right place and right rotation so lighting is correct.
                // Firstly spawned, then parents restored.
                ModHoldable SpawnedHoldable = Instantiate(ModHoldable, holdableSpawnPoint.transform.position, holdableSpawnPoint.transform.rotation);
                // Restore transparency and mirroring of parent
                SpawnedHoldable.GetComponent<Selectable>().Parent = Room.GetComponent<Selectable>();
                SpawnedHoldable.transform.parent = Room.transform;
                SpawnedHoldable.transform.localScale = Vector3.one;
                // Set HoldableTarget after so FloatingHoldable.Awake picks it up. Awake callbacks execute when SpawnedHoldable instantiates.
                SpawnedHoldable.HoldableTarget = holdableSpawnPoint.HoldableTarget;
                // Same row-major grid index as the bomb, using this spawn point's coordinates.
                int selectableIndex = (roomSelectable.ChildRowLength * holdableSpawnPoint.SelectableIndexY) + holdableSpawnPoint.SelectableIndexX;
                roomSelectable.Children[selectableIndex] = SpawnedHoldable.GetComponent<Selectable>();
                holdableSpawnPointIndex++;
            }
        }

        // Let's do this, finally
        SceneManager.Instance.PlayerController.SetPosition(this.Room.PlayerSpawnPosition.position);

        // Called after all objects are placed, so the static batches include the final room
        // contents.
        this.Room.CombineStaticBatches();
        this.Room.SetInitialState();

        // Keep the timer hidden until the start round, to prevent spoilers :)
        this.Bomb.GetTimer().text.gameObject.SetActive(false);
        this.Bomb.GetTimer().LightGlow.enabled = false;

        // Always have the root selectable be the bomb
        this.Bomb.GetComponent<Selectable>().Parent = roomSelectable;
        KTInputManager.Instance.RootSelectable = roomSelectable;

        // Selects the room's default slot, which is the bomb, then removes its highlight so
        // nothing looks selected before the round starts.
        KTInputManager.Instance.SelectRootDefault();
        KTInputManager.Instance.SelectableManager.GetCurrentSelectable().SetHighlight(false);  // Remove the initial highlight
        MusicManager.Instance.PlayGameplayMusic();
        MusicManager.Instance.FadeToVolume(1f, FadeInTime);
        // Recording uses the first bomb.
        RecordManager.Instance.StartNewRound(Mission, this.Bomb, FreeplaySettings);

        StartCoroutine(StartRound());
    }

    public void ExitState()
    {
        // Stops StartRound, so an exit mid-intro does not start timers or lights later.
        StopAllCoroutines();
        this.roomGO.SetActive(false);
        foreach (Bomb bomb in Bombs)
        {
            bomb.gameObject.SetActive(false);
        }

        KTInputManager.Instance.LetGo();
        KTInputManager.Instance.ClearSelection();
    }

    /// <summary>
    /// Each spawned bomb is appended to Bombs, so the first one spawned is the one the Bomb
    /// property returns.
    /// </summary>
    public Bomb SpawnBomb(GeneratorSetting generatorSetting, HoldableSpawnPoint spawnPoint, int seed)
    {
        Bomb bomb = bombGenerator.CreateBomb(generatorSetting, spawnPoint, seed, BombTypeEnum.Default);
        Bombs.Add(bomb);
        return bomb;
    }

    /// <summary>
    /// Only solved bombs are removed. Bombs after the first are removed and destroyed, while the
    /// first is only deactivated, so Bomb stays valid. A solved bomb not in the list still returns
    /// true without changing anything.
    /// </summary>
    public bool RemoveBomb(Bomb bomb)
    {
        if (bomb.IsSolved())
        {
            if (Bombs.IndexOf(bomb) > 0)
            {
                Bombs.Remove(bomb);
                Destroy(bomb.gameObject);
            }
            else if (Bombs.IndexOf(bomb) == 0)
            {
                bomb.gameObject.SetActive(false);
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Timeline from the start of the round: at 0 s the room begins its intro; at 2 s the first
    /// bomb's timer text and glow appear; at 6 s widgets and components activate and the lights
    /// come on; at 8 s every timer starts and RoundStarted becomes true.
    /// </summary>
    protected System.Collections.IEnumerator StartRound()
    {
        MirroredDisplayOverlay mirroredOverlay = SceneManager.Instance.PlayerController.CameraRig.GetMirroredDisplayOverlay();
        if (mirroredOverlay != null)
        {
            // Show the caption for a while
            mirroredOverlay.ShowSpecatorWarning();
        }

        // Real time is used so the elapsed time ignores the game time scale.
        this.realTimeRoundStart = Time.realtimeSinceStartup;

        this.Room.StartRound();
        yield return new WaitForSeconds(2);
        this.Bomb.GetTimer().text.gameObject.SetActive(true);
        this.Bomb.GetTimer().LightGlow.enabled = true;
        yield return new WaitForSeconds(4);

        // Lights!
        foreach (Bomb bomb in Bombs)
        {
            bomb.WidgetManager.ActivateAllWidgets();
            bomb.ActivateComponents();
        }
            
        this.Room.ActivateCeilingLights();
        if (OnLightsOnEvent != null)
        {
            OnLightsOnEvent();
        }

        // Make sure we're selecting something
        if (KTInputManager.Instance.GetCurrentSelectable() == null || KTInputManager.Instance.GetCurrentSelectable().Parent == KTInputManager.Instance.RootSelectable)
        {
            if (!KTInputManager.Instance.IsMotionControlMode())
            {
                KTInputManager.Instance.SelectRootDefault();
            }
        }

        // Enable motion controls as appropriate for the platform
        if (KTInputManager.Instance.IsMotionControlMode())
        {
            KTInputManager.Instance.SelectableManager.EnableMotionControls();
        }

        yield return new WaitForSeconds(2);
        // The timers start!
        foreach (Bomb bomb in Bombs)
        {
            bomb.GetTimer().StartTimer();
        }

        this.RoundStarted = true;
        this.paceMaker.StartRound(Mission);
    }

    /// <summary>
    /// Reports the smallest time left across all bombs; with an empty list the result is positive
    /// infinity.
    /// </summary>
    public float GetTimeRemaining()
    {
        var remaining = float.PositiveInfinity;
        foreach (Bomb bomb in Bombs)
        {
            remaining = Mathf.Min(remaining, bomb.GetTimer().TimeRemaining);
        }
        return remaining;
    }

    /// <summary>
    /// Scales real time by the first bomb's timer rate. At rate 1.25, 10 real seconds is 12.5 timer
    /// seconds.
    /// </summary>
    public float AdjustTime(float realTime)
    {
        return this.Bomb.GetTimer().GetRate() * realTime;
    }

    public float GetTotalRoundTime()
    {
        return Mission.GeneratorSetting.TimeLimit;
    }

    /// <summary>
    /// Before the start this is 0, while running it is now minus start, and after OnRoundEnd it is
    /// fixed at end minus start. A start at 100 s and end at 340 s gives 240.
    /// </summary>
    public float GetElapsedRealTime()
    {
        if (this.realTimeRoundStart != null)
        {
            if (this.realTimeRoundEnd != null)
            {
                return this.realTimeRoundEnd.GetValueOrDefault() - this.realTimeRoundStart.GetValueOrDefault();
            }

            return Time.realtimeSinceStartup - this.realTimeRoundStart.GetValueOrDefault();
        }

        return 0;
    }

    public void OnBombSolved()
    {
        // The round ends only when every bomb reports solved; earlier calls do nothing.
        bool isSolved = true;
        foreach (Bomb bomb in Bombs)
        {
            if (!bomb.IsSolved())
            {
                isSolved = false;
            }
        }

        if (isSolved)
        {
            MasterAudio.PlaySoundAndForget("GameOver_Fanfare");
            OnRoundEnd();

            // Record game data
            RecordManager.Instance.SetResult(GameResultEnum.Defused, this.Bomb.GetTimer().TimeElapsed, SceneManager.Instance.GameplayState.GetElapsedRealTime());

            // If there are any distractions still going, mute their audio bus
            MasterAudio.MuteBus("Distraction");

            // Disarm the bomb!
            SceneManager.Instance.BombDefused(delegate() {
                this.roomGO.GetComponent<Room>().OnRoundEnd();

                // Record the mission
                ProgressionManager.Instance.RecordBeatMission(Mission.ID);
            });
        }
    }

    public void OnDetonate()
    {
        // Stops StartRound so a detonation during the intro does not later start the timers.
        StopAllCoroutines();

        OnRoundEnd();

        this.roomGO.GetComponent<Room>().OnRoundEnd();

        // If there are any distractions still going, mute their audio bus
        MasterAudio.MuteBus("Distraction");

        // Detonation also mutes the Normal bus, unlike a defuse.
        MasterAudio.MuteBus("Normal");
        SceneManager.Instance.BombExploded();
    }

    protected void OnRoundEnd()
    {
        Logger.Info("OnRoundEnd()");
        // Freezes the value that GetElapsedRealTime returns.
        this.realTimeRoundEnd = Time.realtimeSinceStartup;
        MusicManager.Instance.StopMusic();
        this.paceMaker.EndRound();
    }

    public PaceMaker GetPaceMaker()
    {
        return this.paceMaker;
    }
}
