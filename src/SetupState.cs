/*
 * Drives the setup room. Awake instantiates a random room prefab, fills its selection grid for
 * tournament or normal play, batches static geometry and leaves the room inactive. EnterState
 * places the player, activates and resets the room, selects the root default, starts the setup
 * music and optionally shows demo instructions. PrepareForExitState clears the selection, then
 * ExitState returns the bomb binder to its spawn point, hides the room and stops the music.
 * ToggleInGameManual fades to black, and the fade callback creates the manual on first use, flips
 * its visibility and fades back in.
 */
using Events;
using System;
using System.Runtime.CompilerServices;
using Assets.Scripts;
using Assets.Scripts.Input;
using Assets.Scripts.Settings;
using Assets.Scripts.Platform;
using Assets.Scripts.Progression;
using Assets.Scripts.Tournaments;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class SetupState : MonoBehaviour
{
    /// <summary>
    /// Static, so these values outlive any single SetupState instance.
    /// </summary>
    public static int LastBombBinderTOCIndex = 0;
    public static int LastBombBinderTOCPage = 0;
    public ObjectPool RoomPrefabPool;
    protected GameObject roomGO;
    protected SetupRoom setupRoom;
    public InGameManual InGameManualPrefab;
    protected InGameManual inGameManual;
    public GameObject DemoInstructionsPrefab;
    protected GameObject demoInstructions;
    public float FadeInTime = 1.5f;
    public float FadeOutTime = 2f;
    public float FadeQuickTime = 0.5f;

    public GameObject Room
    {
        get
        {
            return this.roomGO;
        }
    }

    /// <summary>
    /// True only when progression allows freeplay and the demo settings do not hide the device.
    /// </summary>
    public static bool ShouldAllowFreeplayDevice
    {
        get
        {
            return ProgressionManager.Instance.CanPlayFreeplay() && DemoManager.Instance.Settings.HideFreeplayDevice == false;
        }
    }

    private void Awake()
    {
        // Spawned at the origin and then parented, after which scale is reset to one.
        this.roomGO = UnityEngine.Object.Instantiate<GameObject>(this.RoomPrefabPool.GetRandomObject(), Vector3.zero, Quaternion.identity);
        this.roomGO.transform.parent = base.transform;
        this.roomGO.transform.localScale = Vector3.one;
        this.setupRoom = this.roomGO.GetComponent<SetupRoom>();

        // Tournament play and normal play build different selection layouts over the same room.
        if (TournamentManager.Instance.IsActive)
        {
            this.ConfigureForTournamentPlay();
        }
        else
        {
            this.ConfigureForNormalPlay();
        }

        // Runs after the configure step has settled which room objects are active.
        setupRoom.CombineStaticBatches();

        // The room stays hidden until EnterState activates it.
        this.roomGO.SetActive(false);
        MasterAudio.UnmuteEverything();
    }

    protected void ConfigureForNormalPlay()
    {
        SetupSpawnPoints setupSpawnPoints = this.setupRoom.CurrentSetupSpawnPoints;
        Selectable selectable = this.roomGO.GetComponent<Selectable>();
        KTInputManager.Instance.RootSelectable = selectable;
        if (this.setupRoom.TournamentWhiteboard != null)
        {
            this.setupRoom.TournamentWhiteboard.gameObject.SetActive(false);
        }
        // A 20-slot grid in rows of 5 (4 rows by 5 columns). Each object's slot is 5 × Y + X, so Y
        // = 1, X = 2 gives slot 7. Any Y above 3 would index past the array.
        selectable.Children = new Selectable[20];
        selectable.ChildRowLength = 5;
        if (ShouldAllowFreeplayDevice)
        {
            this.setupRoom.FreeplayDevice.gameObject.SetActive(true);
            int freeplayDeviceSlot = selectable.ChildRowLength * setupSpawnPoints.FreePlay.SelectableIndexY + setupSpawnPoints.FreePlay.SelectableIndexX;
            selectable.Children[freeplayDeviceSlot] = setupRoom.FreeplayDevice.GetComponent<Selectable>();
            // The elevator switch is active only in motion-control mode, and only when the
            // freeplay device is also allowed.
            bool willActivateElevatorSwitch = KTInputManager.Instance.IsMotionControlMode();
            if (setupRoom.ElevatorSwitch != null)
            {
                this.setupRoom.ElevatorSwitch.gameObject.SetActive(willActivateElevatorSwitch);
            }
        }
        else
        {
            this.setupRoom.FreeplayDevice.gameObject.SetActive(false);
            if (setupRoom.ElevatorSwitch != null)
            {
                this.setupRoom.ElevatorSwitch.gameObject.SetActive(false);
            }
        }
        int bombBinderSlot = selectable.ChildRowLength * setupSpawnPoints.Bombs.SelectableIndexY + setupSpawnPoints.Bombs.SelectableIndexX;
        selectable.Children[bombBinderSlot] = this.setupRoom.BombBinder.Selectable;
        // The bomb binder's slot is where selection starts.
        selectable.DefaultSelectableIndex = bombBinderSlot;
        // When this is false, the mod manager holdable is deactivated. When true, it is given a
        // slot but its active state is left as the prefab had it.
        bool shouldActivateModManager = ProgressionManager.Instance.CanPlayFreeplay() && ModManager.Instance.ShouldShowModBrochure();
        if (shouldActivateModManager && this.setupRoom.ModManagerHoldable != null)
        {
            int modManagerSlot = selectable.ChildRowLength * setupSpawnPoints.Mods.SelectableIndexY + setupSpawnPoints.Mods.SelectableIndexX;
            selectable.Children[modManagerSlot] = this.setupRoom.ModManagerHoldable.GetComponent<Selectable>();
        }
        else if (this.setupRoom.ModManagerHoldable != null)
        {
            this.setupRoom.ModManagerHoldable.gameObject.SetActive(false);
        }
        int mainMenuSlot = selectable.ChildRowLength * setupSpawnPoints.Menu.SelectableIndexY + setupSpawnPoints.Menu.SelectableIndexX;
        selectable.Children[mainMenuSlot] = this.setupRoom.MainMenu.Selectable;
        if (this.setupRoom.ManualHoldable != null)
        {
            int manualSlot = selectable.ChildRowLength * setupSpawnPoints.Manual.SelectableIndexY + setupSpawnPoints.Manual.SelectableIndexX;
            selectable.Children[manualSlot] = this.setupRoom.ManualHoldable.GetComponent<Selectable>();
        }
        if (ModManager.Instance.AreModsEnabled())
        {
            // Mod holdables take the additional spawn points in order. Once the spawn points run
            // out, the remaining holdables are not created.
            int spawnPointIndex = 0;
            foreach (ModHoldable holdablePrefab in ModManager.Instance.GetSetupRoomHoldables())
            {
                if (spawnPointIndex >= setupSpawnPoints.AdditionalSpawnPoints.Count)
                {
                    break;
                }
                HoldableSpawnPoint holdableSpawnPoint = setupSpawnPoints.AdditionalSpawnPoints[spawnPointIndex];
                ModHoldable modHoldable = UnityEngine.Object.Instantiate<ModHoldable>(holdablePrefab, holdableSpawnPoint.transform.position, holdableSpawnPoint.transform.rotation);
                // setupRoom sits on roomGO, so this parent is the same root Selectable that owns
                // the grid.
                modHoldable.GetComponent<Selectable>().Parent = this.setupRoom.GetComponent<Selectable>();
                modHoldable.transform.parent = this.setupRoom.transform;
                modHoldable.transform.localScale = Vector3.one;
                HoldableTarget holdableTarget = modHoldable.CreateHoldableTargetWithParent(holdableSpawnPoint.transform);
                modHoldable.HoldableTarget = holdableTarget;
                // Slots come from each spawn point's indices. If two spawn points share a slot,
                // the later holdable replaces the earlier one in the grid.
                int modHoldableSlot = selectable.ChildRowLength * holdableSpawnPoint.SelectableIndexY + holdableSpawnPoint.SelectableIndexX;
                selectable.Children[modHoldableSlot] = modHoldable.GetComponent<Selectable>();
                spawnPointIndex++;
            }
        }
        // Created once and kept inactive here. EnterState decides whether to show it.
        if (this.demoInstructions == null && this.DemoInstructionsPrefab != null && DemoManager.Instance.Settings.ShouldShowDemoInstruction)
        {
            this.demoInstructions = UnityEngine.Object.Instantiate<GameObject>(this.DemoInstructionsPrefab);
            this.demoInstructions.transform.parent = base.transform;
            this.demoInstructions.SetActive(false);
        }
    }

    protected void ConfigureForTournamentPlay()
    {
        // Only two entries are added, each in the next empty child slot: the tournament start
        // button, then the main menu. The binder, freeplay device, elevator switch and mod manager
        // are all hidden.
        Selectable selectable = this.roomGO.GetComponent<Selectable>();
        KTInputManager.Instance.RootSelectable = selectable;
        this.setupRoom.FreeplayDevice.gameObject.SetActive(false);
        selectable.DefaultSelectableIndex = 0;
        if (setupRoom.ElevatorSwitch != null)
        {
            this.setupRoom.ElevatorSwitch.gameObject.SetActive(false);
        }
        this.setupRoom.BombBinder.gameObject.SetActive(false);
        if (this.setupRoom.ModManagerHoldable != null)
        {
            this.setupRoom.ModManagerHoldable.gameObject.SetActive(false);
        }
        int child1Index = selectable.GetNextEmptyChildIndex();
        selectable.Children[child1Index] = this.setupRoom.TournamentWhiteboard.TournamentDetailPage.StartButton;
        int child2Index = selectable.GetNextEmptyChildIndex();
        selectable.Children[child2Index] = this.setupRoom.MainMenu.Selectable;
    }

    public void EnterState()
    {
        Logger.Info("Enter SetupState");
        // The player is moved before the room is activated and reset to its initial state.
        SceneManager.Instance.PlayerController.SetPosition(this.roomGO.GetComponent<Room>().PlayerSpawnPosition.position, false);
        this.roomGO.SetActive(true);
        this.roomGO.GetComponent<Room>().SetInitialState();
        // Entries are refreshed before the initial page is shown, so that page reflects current
        // progress.
        setupRoom.BombBinder.MissionTableOfContentsPageManager.RefreshEntries();
        setupRoom.BombBinder.ShowInitialPage(false);
        Selectable rootSelectable = this.roomGO.GetComponent<Selectable>();
        // Reassigned on every entry instead of relying on Awake, since ToggleInGameManual, among
        // others, sets the root to null.
        KTInputManager.Instance.RootSelectable = rootSelectable;
        KTInputManager.Instance.SelectRootDefault();
        MusicManager.Instance.PlaySetupMusic();
        MusicManager.Instance.MusicController.ShouldFade = true;
        if (this.demoInstructions != null && DemoManager.Instance.Settings.ShouldShowDemoInstruction)
        {
            // Subscribed only when the instructions exist. ExitState unsubscribes under the same
            // condition, so the handler is not added twice across visits.
            this.setupRoom.BombBinder.GetComponent<Selectable>().OnInteract += this.OnBombsBinderPickedUp;
            this.demoInstructions.SetActive(true);
        }
    }

    public void PrepareForExitState()
    {
        Logger.Info("Preparing to exit setup state");
        // Selection is cleared before ExitState tears the room down.
        KTInputManager.Instance.ClearSelection();
    }

    public void ExitState()
    {
        Logger.Info("Exit setup state");
        // The binder goes back to its first page and its spawn transform, so the next entry starts
        // from the same layout.
        setupRoom.BombBinder.ShowInitialPage(false);
        SetupSpawnPoints spawnPoints = setupRoom.CurrentSetupSpawnPoints;
        this.setupRoom.BombBinder.transform.position = spawnPoints.Bombs.transform.position;
        this.setupRoom.BombBinder.transform.rotation = spawnPoints.Bombs.transform.rotation;
        this.roomGO.SetActive(false);
        MusicManager.Instance.StopMusic();
        KTInputManager.Instance.LetGo();
        if (this.demoInstructions != null)
        {
            this.demoInstructions.SetActive(false);
            this.setupRoom.BombBinder.GetComponent<Selectable>().OnInteract -= this.OnBombsBinderPickedUp;
        }
    }

    public bool ToggleInGameManual()
    {
        // While a fade is running, the request is refused and false is returned. Otherwise the
        // root selectable is cleared, which blocks navigation during the 0.1-second fade, and the
        // actual toggle happens in the fade callback.
        if (!ScreenFaderUtil.StateChangeFader.IsFading)
        {
            KTInputManager.Instance.RootSelectable = null;
            ScreenFaderUtil.StateChangeFader.FadeToBlack(0.1f, false, new BombGame.VoidDelegate(this.OnManualToggleFadeComplete));
            return true;
        }
        Logger.Debug("Blocking request to toggle the in-game manual because we're already in the middle of a screen fade.");
        return false;
    }

    protected void OnManualToggleFadeComplete()
    {
        // The manual is created on first use and starts inactive, so the toggle below activates it
        // on that first call.
        if (!(this.inGameManual != null))
        {
            this.inGameManual = UnityEngine.Object.Instantiate<InGameManual>(this.InGameManualPrefab);
            this.inGameManual.transform.parent = base.transform;
            this.inGameManual.InteractiveManual.SelectableManager = KTInputManager.Instance.ManualSelectableManager;
            this.inGameManual.gameObject.SetActive(false);
            KTInputManager.Instance.InGameManualControls.SetInteractiveManual(this.inGameManual.InteractiveManual);
        }
        // Showing the manual disables the player's camera rig, and hiding it re-enables the rig.
        // SetManualMode receives the room's Selectable and the manual holdable's continue button.
        bool willActivate = !this.inGameManual.gameObject.activeSelf;
        this.inGameManual.gameObject.SetActive(willActivate);
        AbstractPlatformUtil.Instance.PlayerController.CameraRig.gameObject.SetActive(!willActivate);
        KTInputManager.Instance.SetManualMode(willActivate, this.setupRoom.GetComponent<Selectable>(), this.setupRoom.ManualHoldable.ContinueButton);
        if (GameEvents.OnViewManual != null)
        {
            GameEvents.OnViewManual(willActivate);
        }
        if (willActivate)
        {
            this.setupRoom.ManualHoldable.Title.ImmediatelyShowText();
        }
        // Fades back in only after the swap, so the change happens while the screen is black.
        ScreenFaderUtil.StateChangeFader.FadeIn(Color.black, 0.1f, false, null);
    }

    /// <summary>
    /// Hides the instructions on the first binder pickup. The handler stays subscribed until
    /// ExitState.
    /// </summary>
    public bool OnBombsBinderPickedUp()
    {
        if (this.demoInstructions != null)
        {
            this.demoInstructions.SetActive(false);
        }
        return true;
    }

    protected static log4net.ILog Logger = log4net.LogManager.GetLogger("State");
}
