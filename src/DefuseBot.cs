/*
 * Drives the game through a virtual gamepad so automated tests can go from the title screen to the
 * setup room, start a freeplay or binder mission, and then solve, strike out or time out a bomb.
 * The methods are Unity coroutines. Every routine that produces input ends in DoAction or
 * ClearAction. Those reclaim gamepad control for the virtual device and wait two end-of-frame
 * points, so the caller reads the game's new state. Navigation polls the current selectable after
 * each press and repeats until the target is reached, so a press with no effect is simply retried.
 * Module work goes to the solver registered for the component's type, and currentMissionData and
 * currentComponent carry state between calls.
 */
using Assets.Scripts.Input;
using Assets.Scripts.AutomatedTesting;
using Assets.Scripts.AutomatedTesting.Solvers;
using Assets.Scripts.Missions;
using Assets.Scripts.Platform;
using InControl;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.VR;

public class DefuseBot : MonoBehaviour
{
    /// <summary>
    /// Passed to the TimeoutCoroutine that guards each wait helper. NonSerialized keeps it at 30
    /// instead of a value stored on the object in the editor.
    /// </summary>
    [System.NonSerialized]
    public float DefaultTimeout = 30;

    /// <summary>
    /// Named after the GameObject in Awake, so several bots in one scene log under separate names.
    /// </summary>
    protected log4net.ILog logger;

    /// <summary>
    /// A new one is created and attached in every OnEnable and detached in OnDisable. Every pressed
    /// or held action goes through it.
    /// </summary>
    protected KTVirtualGamepadDevice virtualDevice;
    /// <summary>
    /// Given default bindings in Awake so DoAction can press them through the virtual device's
    /// controls.
    /// </summary>
    protected DefuserActions actions;
    /// <summary>
    /// Maps each supported component type to its solver. Types without an entry are reported as not
    /// solvable by CanBeSolved and are skipped by both pickers.
    /// </summary>
    protected Dictionary<ComponentTypeEnum, AbstractSolver> solvers;
    /// <summary>
    /// Set by StartMission and GoToMissionDetailPage. It is read for seed settings, freeplay
    /// settings and the mission ID, and gets the actual bomb seed once a bomb exists.
    /// </summary>
    protected TestMissionData currentMissionData;

    protected int waitFrames;
    /// <summary>
    /// The component chosen for the last solve or strike step. It is kept across loop passes so a
    /// non-interruptible solve, or a strike in progress, is resumed first. It is only set from a
    /// component that passed CanBeSolved, so its type always has a solver entry.
    /// </summary>
    protected BombComponent currentComponent;
    /// <summary>
    /// Stays false until the first takeover, so only later takeovers are warned about, when
    /// something else took input between presses.
    /// </summary>
    protected bool hasAssumedControl;
    /// <summary>
    /// Created once in Awake and reused by every TakeScreenshot call.
    /// </summary>
    protected DefuseBotScreenshotCapture screenshotCapture;

    private void Awake()
    {
        logger = log4net.LogManager.GetLogger(string.Format("DefuseBot-{0}", this.gameObject.name));
        screenshotCapture = new DefuseBotScreenshotCapture();

        actions = new DefuserActions();
        // Defaults needed on the cross-references for the bindings.
        actions.ChangeSelectionLeft.AddDefaultBinding(InputControlType.DPadLeft);
        actions.ChangeSelectionUp.AddDefaultBinding(InputControlType.DPadUp);
        actions.ChangeSelectionRight.AddDefaultBinding(InputControlType.DPadRight);
        actions.ChangeSelectionDown.AddDefaultBinding(InputControlType.DPadDown);
        actions.RotateLeft.AddDefaultBinding(InputControlType.RightStickLeft);
        actions.RotateUp.AddDefaultBinding(InputControlType.RightStickUp);
        actions.RotateRight.AddDefaultBinding(InputControlType.RightStickRight);
        actions.RotateDown.AddDefaultBinding(InputControlType.RightStickDown);
        // Select and Deselect trade Action1 and Action2 when the platform reports swapped
        // controller buttons, so the bot presses whichever button the game treats as confirm.
        actions.Select.AddDefaultBinding(AbstractPlatformUtil.Instance.SwapControllerButtons() ? InputControlType.Action2 : InputControlType.Action1);
        actions.Deselect.AddDefaultBinding(AbstractPlatformUtil.Instance.SwapControllerButtons() ? InputControlType.Action1 : InputControlType.Action2);

        // One solver instance per type, each constructed with this bot. A component type not
        // listed here can never be chosen by GetComponentToSolve or GetComponentToStrike.
        solvers = new Dictionary<ComponentTypeEnum, AbstractSolver>();
        solvers.Add(ComponentTypeEnum.BigButton, new BigButtonSolver(this));
        solvers.Add(ComponentTypeEnum.Keypad, new KeypadSolver(this));
        solvers.Add(ComponentTypeEnum.Maze, new MazeSolver(this));
        solvers.Add(ComponentTypeEnum.Memory, new MemorySolver(this));
        solvers.Add(ComponentTypeEnum.Morse, new MorseCodeSolver(this));
        solvers.Add(ComponentTypeEnum.Password, new PasswordSolver(this));
        solvers.Add(ComponentTypeEnum.Simon, new SimonSolver(this));
        solvers.Add(ComponentTypeEnum.Venn, new VennSolver(this));
        solvers.Add(ComponentTypeEnum.WhosOnFirst, new WhosOnFirstSolver(this));
        solvers.Add(ComponentTypeEnum.WireSequence, new WireSequenceSolver(this));
        solvers.Add(ComponentTypeEnum.Wires, new WireSetSolver(this));
        solvers.Add(ComponentTypeEnum.NeedyCapacitor, new NeedyDischargeSolver(this));
        solvers.Add(ComponentTypeEnum.NeedyKnob, new NeedyKnobSolver(this));
        solvers.Add(ComponentTypeEnum.NeedyVentGas, new NeedyVentSolver(this));
    }
    private void OnEnable()
    {
        // A fresh device on each enable, so a device detached in OnDisable is never attached
        // again.
        virtualDevice = new KTVirtualGamepadDevice();
        InputManager.AttachDevice(virtualDevice);
    }
    private void OnDisable()
    {
        InputManager.DetachDevice(virtualDevice);
    }

    /// <summary>
    /// Makes the virtual device the gamepad in use when any of three checks fails: the game's
    /// current device, the game's control type, or InControl's active device. A takeover after the
    /// first one means input was interrupted between presses, so it is logged as a warning. The
    /// first takeover is silent.
    /// </summary>
    private void EnsureGamepadControl()
    {
        if (KTInputManager.CurrentDevice != virtualDevice ||
            KTInputManager.Instance.CurrentControlType != ControlType.Gamepad ||
            InputManager.ActiveDevice != KTInputManager.CurrentDevice)
        {
            if (hasAssumedControl)
            {
                logger.WarnFormat("DefuseBot had to wrestle control back from {0} ({1})! Mistakes are possible since input has been interrupted!", 
                    KTInputManager.Instance.CurrentControlType, KTInputManager.CurrentDevice == null ? "null" : KTInputManager.CurrentDevice.Name);
            }
            // Control type is set before the device. hasAssumedControl is set only afterwards, so
            // the very first call never warns.
            KTInputManager.Instance.SetControlType(ControlType.Gamepad, false);
            KTInputManager.Instance.SetCurrentDevice(virtualDevice);
            hasAssumedControl = true;
        }
    }

    /// <summary>
    /// Copies the mission's requested seed into GameplayState.BombSeedToUse when the mission
    /// overrides it, and stores -1 otherwise. Requires currentMissionData to be set already.
    /// Callers run it just before pressing a start button.
    /// </summary>
    protected void SetBombSeed()
    {
        if (currentMissionData.OverrideBombSeed)
        {
            GameplayState.BombSeedToUse = currentMissionData.RequestedBombSeed;
        }
        else
        {
            GameplayState.BombSeedToUse = -1;
        }
    }

    /// <summary>
    /// Picks the next component in priority order. First comes the current component, if unsolved
    /// and its solver says it cannot be interrupted. Next is any non-solvable component whose
    /// solver is ready. Last is a solvable, unsolved, ready component, preferring the face now in
    /// view. Returns null when nothing qualifies, which callers treat as a reason to wait a frame.
    /// While a non-solvable component stays ready, it is returned ahead of every normal module on
    /// each call.
    /// </summary>
    private BombComponent GetComponentToSolve(Bomb bomb)
    {
        // Finish more complex solves if started.
        if (currentComponent != null && !currentComponent.IsSolved && !solvers[currentComponent.ComponentType].CanBeInterrupted())
        {
            return currentComponent;
        }

        // First check for an unsolvable one. We can press strike those (Needy Capacitors, Needy Venting Gas)
        var unsolvables = bomb.BombComponents.Where(component => !component.IsSolvable && CanBeSolved(component));
        if (unsolvables.Count() > 0)
        {
            return unsolvables.First();
        }

        // Next solve normal modules
        var solvables = bomb.BombComponents.Where(component => component.IsSolvable && !component.IsSolved && CanBeSolved(component));
        if (solvables.Count() > 0)
        {
            // Prefer others on my own face.
            Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
            // This local shadows the field of the same name, so the field is not changed here. It
            // only finds the face the selection is on.
            BombComponent currentComponent = currentSelectable.GetComponentInParent<BombComponent>();
            if(currentComponent != null)
            {
                BombFace currentFace = this.GetBombFaceForBombComponent(currentComponent);

                if(currentFace != null)
                {
                    // Sorting by face name groups the candidates by face, and the loop returns the
                    // first one on the current face. Example: ready modules on faces named A, B
                    // and B, with the selection on B, gives the first B module. If none is on the
                    // current face, the first module of the alphabetically lowest face is used.
                    List<BombComponent> componentList = solvables.ToList();
                    componentList.Sort((c1, c2) =>
                    {
                        return this.GetBombFaceForBombComponent(c1).name.CompareTo(this.GetBombFaceForBombComponent(c2).name);
                    });

                    for(int i=0; i<componentList.Count; i++)
                    {
                        if (this.GetBombFaceForBombComponent(componentList[i]).name.Equals(currentFace.name))
                        {
                            return componentList[i];
                        }
                    }

                    return componentList[0];
                }
            }

            // Reached when the current selectable is not inside a component, or its face was not
            // found.
            return solvables.First();
        }

        return null;
    }

    /// <summary>
    /// Mirrors GetComponentToSolve for strike runs. The current component is kept while its solver
    /// still reports it can cause a strike, with no IsSolved check. Otherwise any ready component
    /// whose solver can cause a strike is chosen, with the same face preference. There is no
    /// separate pass for non-solvable components, so all candidates are ranked alike. Returns null
    /// when none can strike.
    /// </summary>
    private BombComponent GetComponentToStrike(Bomb bomb)
    {
        // Finish more complex solves if started so we don't fail the ones we've started so far.
        if (currentComponent != null && solvers[currentComponent.ComponentType].CanCauseStrike(currentComponent))
        {
            return currentComponent;
        }

        // Find the components that have a solver we can use and that are willing to cause a strike.
        var componentsToStrike = bomb.BombComponents.Where(component => CanBeSolved(component) && solvers[component.ComponentType].CanCauseStrike(component));
        if (componentsToStrike.Count() > 0)
        {
            // Prefer others on my own face.
            Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
            BombComponent selectedComponent = currentSelectable.GetComponentInParent<BombComponent>();
            if (selectedComponent != null)
            {
                BombFace currentFace = this.GetBombFaceForBombComponent(selectedComponent);

                if (currentFace != null)
                {
                    // Same face-grouping rule as the solve path: sort by face name, take the first
                    // on the current face, else the first overall.
                    List<BombComponent> componentList = componentsToStrike.ToList();
                    componentList.Sort((c1, c2) =>
                    {
                        return this.GetBombFaceForBombComponent(c1).name.CompareTo(this.GetBombFaceForBombComponent(c2).name);
                    });

                    for (int i=0; i<componentList.Count; i++)
                    {
                        if (this.GetBombFaceForBombComponent(componentList[i]).name.Equals(currentFace.name))
                        {
                            return componentList[i];
                        }
                    }

                    return componentList[0];
                }
            }

            return componentsToStrike.First();
        }

        return null;
    }

    /// <summary>
    /// Starts from the component's Selectable Parent rather than the component itself, and searches
    /// upward from there for the enclosing BombFace.
    /// </summary>
    protected BombFace GetBombFaceForBombComponent(BombComponent component)
    {
        return component.GetComponent<Selectable>().Parent.GetComponentInParent<BombFace>();
    }
    
    /// <summary>
    /// Moves the selection until the current selectable's parent lies inside desiredComponent,
    /// meaning the module is zoomed into. Each pass makes one move based on where the selection is,
    /// then re-reads it. Select is pressed when the module itself is highlighted, and the bot
    /// rotates to its face when a face is selected. With a module on some face highlighted, it
    /// rotates or walks the grid. Anything deeper is backed out of with Deselect. Example: inside
    /// module X on face A with target Y on face B, the passes go Deselect, rotate to B, move to Y's
    /// x and y, then Select.
    /// </summary>
    protected IEnumerator SelectComponent(BombComponent desiredComponent)
    {
        Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
        // The parent is tested rather than the selectable itself, so a module that is only
        // highlighted does not count as entered.
        BombComponent parentBombComponent = currentSelectable == null ? null : currentSelectable.Parent.gameObject.GetComponentInParent<BombComponent>();

        while (parentBombComponent != desiredComponent)
        {
            Selectable desiredSelectable = desiredComponent.GetComponent<Selectable>();
            if (currentSelectable == desiredSelectable)
            {
                yield return Select();
            }
            else
            {
                bool currentSelectableIsBombFace = currentSelectable.GetComponent<BombFace>() != null;
                bool parentSelectableIsBombFace = currentSelectable.Parent.GetComponent<BombFace>() != null;
                if (currentSelectableIsBombFace)
                {
                    yield return ChangeToFace(GetBombFaceForBombComponent(desiredComponent));
                }
                else if (parentSelectableIsBombFace)
                {
                    // Comparing parents tells whether the highlighted module sits on the same face
                    // as the target. If so, grid moves are enough; otherwise the bomb is rotated.
                    if (currentSelectable.Parent != desiredSelectable.Parent)
                    {
                        yield return ChangeToFace(GetBombFaceForBombComponent(desiredComponent));
                    }
                    else
                    {
                        yield return ChangeSelectionTo(desiredSelectable.x, desiredSelectable.y);
                    }
                }
                else
                {
                    yield return LetGo();
                }
            }
            
            currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
            parentBombComponent = currentSelectable == null ? null : currentSelectable.Parent.gameObject.GetComponentInParent<BombComponent>();
        }
    }
    /// <summary>
    /// True only when a solver is registered for the type and that solver says the component is
    /// ready right now. Unknown types give false instead of a missing-key lookup.
    /// </summary>
    private bool CanBeSolved(BombComponent component)
    {
        if (solvers.ContainsKey(component.ComponentType))
        {
            return solvers[component.ComponentType].IsReadyToBeSolved(component);
        }
        return false;
    }
    
    /// <summary>
    /// Walks the selection grid one step at a time, re-reading the selection after every press.
    /// Each pass moves at most one column and then at most one row. Up lowers y. Example: from
    /// (0,0) to (2,1), the first pass goes right to (1,0) and then down to (1,1). The second pass
    /// goes right to (2,1), and the loop ends.
    /// </summary>
    public IEnumerator ChangeSelectionTo(int desiredX, int desiredY)
    {
        logger.DebugFormat("ChangeSelectionTo: {0},{1}", desiredX, desiredY);
        Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
        while (currentSelectable.x != desiredX || currentSelectable.y != desiredY)
        {
            // Get on the correct column first.
            if (currentSelectable.x > desiredX)
            {
                yield return ChangeSelectionLeft();
            }
            else if (currentSelectable.x < desiredX)
            {
                yield return ChangeSelectionRight();
            }
            currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();

            // Then get to the correct row.
            if (currentSelectable.y > desiredY)
            {
                yield return ChangeSelectionUp();
            }
            else if (currentSelectable.y < desiredY)
            {
                yield return ChangeSelectionDown();
            }
            currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
        }
    }

    /// <summary>
    /// Navigates to the control's grid position and then presses Select. Most menu and device
    /// interactions in this class go through here.
    /// </summary>
    public IEnumerator ChangeToAndSelect(Selectable desiredSelectable)
    {
        yield return ChangeSelectionTo(desiredSelectable.x, desiredSelectable.y);
        yield return Select();
    }

    /// <summary>
    /// A single tap, unlike ChangeToFace, which holds RotateLeft until the target face comes round.
    /// </summary>
    public IEnumerator RotateLeft()
    {
        yield return DoAction(actions.RotateLeft);
    }

    public IEnumerator RotateRight()
    {
        yield return DoAction(actions.RotateRight);
    }

    /// <summary>
    /// Holds RotateLeft while polling, once per DoAction's two frame waits, until the component
    /// under the selection belongs to targetFace. Then it releases the hold. When the selection is
    /// not inside a component, currentFace keeps its last value, so only readings from a component
    /// update it. The held press is issued again on each pass, which also re-runs
    /// EnsureGamepadControl.
    /// </summary>
    protected IEnumerator ChangeToFace(BombFace targetFace)
    {
        Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
        BombComponent currentBombComponent = currentSelectable.GetComponentInParent<BombComponent>();
        BombFace currentFace = null;
        if (currentBombComponent != null)
        {
            currentFace = GetBombFaceForBombComponent(currentBombComponent);
        }

        while (currentFace != targetFace)
        {
            yield return DoAction(actions.RotateLeft, true);
            currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
            currentBombComponent = currentSelectable.GetComponentInParent<BombComponent>();
            if (currentBombComponent != null)
            {
                currentFace = GetBombFaceForBombComponent(currentBombComponent);
            }
        }
        // Without this release, RotateLeft would stay held on the virtual device for all later
        // input.
        yield return ClearAction(actions.RotateLeft);
    }

    protected IEnumerator LetGo()
    {
        yield return DoAction(actions.Deselect);
    }

    public IEnumerator Select()
    {
        logger.DebugFormat("Select: {0}", KTInputManager.Instance.GetCurrentSelectable() == null ? "None" : KTInputManager.Instance.GetCurrentSelectable().name);
        yield return DoAction(actions.Select);
    }

    /// <summary>
    /// Keeps Select held on the virtual device until ReleaseHeldSelection clears it, so the two
    /// must be used as a pair.
    /// </summary>
    public IEnumerator SelectAndHold()
    {
        yield return DoAction(actions.Select, true);
    }

    public IEnumerator ReleaseHeldSelection()
    {
        yield return ClearAction(actions.Select);
    }

    public IEnumerator ChangeSelectionLeft()
    {
        yield return DoAction(actions.ChangeSelectionLeft);
    }
    public IEnumerator ChangeSelectionRight()
    {
        yield return DoAction(actions.ChangeSelectionRight);
    }
    public IEnumerator ChangeSelectionUp()
    {
        yield return DoAction(actions.ChangeSelectionUp);
    }
    public IEnumerator ChangeSelectionDown()
    {
        yield return DoAction(actions.ChangeSelectionDown);
    }
    
    protected IEnumerator DoAction(PlayerAction action)
    {
        yield return DoAction(action, false);
    }
    /// <summary>
    /// Every press passes through here. Control is reclaimed first so the press lands on the
    /// virtual device. After the two frame waits, the caller can read the updated selection right
    /// after yielding. With hold true, the action stays active until ClearAction.
    /// </summary>
    protected IEnumerator DoAction(PlayerAction action, bool hold)
    {
        logger.DebugFormat("DoAction: {0} (held={1})", action.Name, hold);
        EnsureGamepadControl();
        virtualDevice.DoAction(action, hold);
        yield return new WaitForEndOfFrame(); // Allows any registered Update() calls to occur.
        yield return new WaitForEndOfFrame(); // Ensures OnGUI() calls have occurred before returning.
    }

    /// <summary>
    /// Releases a held action. Unlike DoAction, it does not reclaim control first.
    /// </summary>
    protected IEnumerator ClearAction(PlayerAction action)
    {
        logger.DebugFormat("ClearAction: {0}", action.Name);
        virtualDevice.ClearAction(action);
        yield return new WaitForEndOfFrame(); // Allows any registered Update() calls to occur.
        yield return new WaitForEndOfFrame(); // Ensures OnGUI() calls have occurred before returning.
    }

    /// <summary>
    /// A null SceneManager is taken to mean the title screen, where one Select press moves on.
    /// Otherwise it only logs an error and presses nothing.
    /// </summary>
    public IEnumerator ProgressPastTitleScreen()
    {
        if (SceneManager.Instance == null)
        {
            yield return Select();
        }
        else
        {
            logger.Error("ProgressPastTitleScreen was called, but a SceneManager exists so we aren't at the title screen anymore.");
        }
    }

    /// <summary>
    /// The warning screen is expected only when the platform supports mods and mods were found. In
    /// that case the routine waits for the ModManager state and the screen, then confirms the
    /// default selection. When the screen will not appear, permitNoModWarningScreen picks between a
    /// quiet skip and an error log, and neither branch waits.
    /// </summary>
    public IEnumerator HandleModWarningScreen(bool permitNoModWarningScreen)
    {
        logger.Debug("HandleModWarningScreen");
        bool willModWarningBeShown = AbstractPlatformUtil.Instance.AreModsSupported() && ModManager.Instance.ModsFound();
        if (willModWarningBeShown)
        {
            yield return WaitForState(SceneManager.State.ModManager);
            yield return this.WaitForScreen<ModWarningScreen>();

            logger.Info("HandleModWarningScreen: selecting default selectable.");
            yield return Select();
        }
        else if (permitNoModWarningScreen)
        {
            logger.DebugFormat("Mod warning is not going to be shown (ModSupported: {0}, ModsDetected: {1}. Skipping HandleModWarningScreen.", AbstractPlatformUtil.Instance.AreModsSupported(), ModManager.Instance.ModsFound());
            yield break;
        }
        else
        {
            logger.Error("Expected to wait on Mod Warnings screen, but mods are not enabled so the screen won't be shown!");
        }
    }

    /// <summary>
    /// A state loop that takes one step toward the setup room per pass, then re-checks the scene
    /// state. This lets it start from the title screen, post-game, gameplay, mod manager or unlock
    /// flows. The Setup case does nothing, and the loop condition ends it. Transitioning and
    /// unrecognised states just wait a frame, and the latter log an error on every pass.
    /// </summary>
    public IEnumerator GoToSetupRoom()
    {
        logger.Debug("GoToSetupRoom");
        while (SceneManager.Instance == null || SceneManager.Instance.CurrentState != SceneManager.State.Setup)
        {
            if (SceneManager.Instance == null)
            {
                yield return ProgressPastTitleScreen();
            }
            else
            {
                switch (SceneManager.Instance.CurrentState)
                {
                    case SceneManager.State.PostGame:
                        // On the post-game screen, the bot moves to (0,0) when not in column 0 and
                        // presses Select once it is in column 0. It waits a frame while nothing is
                        // selected. Example: at (1,0) one pass calls ChangeSelectionTo(0,0), and
                        // the next pass presses Select.
                        Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
                        if (currentSelectable != null)
                        {
                            if (currentSelectable.x != 0)
                            {
                                yield return ChangeSelectionTo(0, 0);
                            }
                            else
                            {
                                yield return Select();
                            }

                        }
                        else
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        break;
                    case SceneManager.State.Setup:
                        // We made it!
                        break;
                    case SceneManager.State.Transitioning:
                        yield return new WaitForEndOfFrame();
                        break;
                    case SceneManager.State.ModManager:
                        yield return Select();
                        break;
                    case SceneManager.State.Gameplay:
                        // From gameplay, the bot picks up the main menu's holdable and selects the
                        // object named ReturnToSetupRoom.
                        MainMenu mainMenu = FindObjectOfType<MainMenu>();
                        yield return PickupHoldable(mainMenu.FloatingHoldable);
                        Selectable test = GameObject.Find("ReturnToSetupRoom").GetComponent<Selectable>();
                        yield return ChangeToAndSelect(test);
                        yield return new WaitForEndOfFrame();
                        break;
                    case SceneManager.State.Unlock:
                        // The unlock flow runs overview, verification and gamepad tutorial in that
                        // order. Each one checks the state and waits for its own screen before
                        // pressing anything.
                        yield return HandleGameOverview();
                        yield return HandleVerificationScreen();
                        yield return HandleGamepadTutorial();
                        break;
                    default:
                        logger.ErrorFormat("GoToSetupRoom but current state is {0}", SceneManager.Instance.CurrentState);
                        yield return new WaitForEndOfFrame();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Stores missionData for later seed, settings and ID lookups, then branches on whether the
    /// mission ID equals the freeplay one. Binder missions are started with shouldBeLocked false.
    /// </summary>
    public IEnumerator StartMission(TestMissionData missionData)
    {
        logger.DebugFormat("StartMission: {0}", missionData);
        currentMissionData = missionData;
        bool isFreeplay = currentMissionData.MissionID.Equals(FreeplayMissionGenerator.FREEPLAY_MISSION_ID);
        if (isFreeplay)
        {
            yield return StartFreeplayMission();
        }
        else
        {
            yield return StartBombBinderMission(false);
        }
    }

    /// <summary>
    /// Presses Deselect, plus one extra frame wait, until nothing is held. Nested selections take
    /// several passes.
    /// </summary>
    public IEnumerator DropHoldable()
    {
        logger.Debug("DropHoldable");
        FloatingHoldable currentHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
        while (currentHoldable != null)
        {
            yield return LetGo();
            yield return new WaitForEndOfFrame();
            currentHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
        }
    }

    /// <summary>
    /// Loops until desiredHoldable is the one held. With nothing held, it selects the holdable,
    /// navigating first unless it is already highlighted. Holding something else, it presses
    /// Deselect and tries again on the next pass. Both the held object and the selection are
    /// re-read after each action.
    /// </summary>
    public IEnumerator PickupHoldable(FloatingHoldable desiredHoldable)
    {
        logger.DebugFormat("PickupHoldable: {0}", desiredHoldable.name);
        FloatingHoldable currentHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
        Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
        while (currentHoldable != desiredHoldable)
        {
            if (currentHoldable == null)
            {
                if (currentSelectable == desiredHoldable.GetComponent<Selectable>())
                {
                    // If the desired holdable is selected, then just push Select.
                    yield return Select();
                }
                else
                {
                    yield return ChangeToAndSelect(desiredHoldable.GetComponent<Selectable>());
                }
            }
            else if (currentHoldable != desiredHoldable)
            {
                yield return LetGo();
            }
            
            
            currentHoldable = KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable();
            currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
        }
    }

    /// <summary>
    /// Picks up the freeplay device and presses its increment, decrement and toggle controls until
    /// each current setting equals the mission's. The order is time, module count, needy, then
    /// hardcore. Each press re-reads CurrentSettings, so a loop stops as soon as its value matches.
    /// The seed is set just before the start button press.
    /// </summary>
    private IEnumerator StartFreeplayMission()
    {
        logger.DebugFormat("StartFreeplayMission with configuration: ModuleCount: {0} Time: {1} IsHardCore: {2} HasNeedy: {3} OnlyMods: {4}",
            currentMissionData.FreeplaySettings.ModuleCount, currentMissionData.FreeplaySettings.Time, currentMissionData.FreeplaySettings.IsHardCore, 
            currentMissionData.FreeplaySettings.HasNeedy, currentMissionData.FreeplaySettings.OnlyMods);

        FreeplayDevice fpd = GameObject.FindObjectOfType<FreeplayDevice>();
        yield return PickupHoldable(fpd.GetComponent<FloatingHoldable>());

        while (fpd.CurrentSettings.Time < currentMissionData.FreeplaySettings.Time)
        {
            yield return ChangeToAndSelect(fpd.TimeIncrement.GetComponent<Selectable>());
        }
        while (fpd.CurrentSettings.Time > currentMissionData.FreeplaySettings.Time)
        {
            yield return ChangeToAndSelect(fpd.TimeDecrement.GetComponent<Selectable>());
        }

        while (fpd.CurrentSettings.ModuleCount < currentMissionData.FreeplaySettings.ModuleCount)
        {
            yield return ChangeToAndSelect(fpd.ModuleCountIncrement.GetComponent<Selectable>());
        }
        while (fpd.CurrentSettings.ModuleCount > currentMissionData.FreeplaySettings.ModuleCount)
        {
            yield return ChangeToAndSelect(fpd.ModuleCountDecrement.GetComponent<Selectable>());
        }

        // Toggles repeat while the value differs, so a press that does not take effect is simply
        // pressed again.
        while (fpd.CurrentSettings.HasNeedy != currentMissionData.FreeplaySettings.HasNeedy)
        {
            yield return ChangeToAndSelect(fpd.NeedyToggle.GetComponent<Selectable>());
        }

        while (fpd.CurrentSettings.IsHardCore != currentMissionData.FreeplaySettings.IsHardCore)
        {
            yield return ChangeToAndSelect(fpd.HardcoreToggle.GetComponent<Selectable>());
        }

        this.SetBombSeed();
        
        yield return ChangeToAndSelect(fpd.StartButton.GetComponent<Selectable>());
    }

    /// <summary>
    /// currentMissionData must be assigned before GoToDetailPage, which reads the mission ID from
    /// it. shouldBeLocked lets a test check a locked mission's entry without starting it.
    /// </summary>
    public IEnumerator GoToMissionDetailPage(TestMissionData missionData, bool shouldBeLocked)
    {
        logger.DebugFormat("GoToMissionDetailPage: {0}", missionData);
        currentMissionData = missionData;
        yield return GoToDetailPage(shouldBeLocked);
    }

    /// <summary>
    /// Checks whether the mission is a tutorial before navigating, then presses the start button on
    /// the matching detail page. Only non-tutorial missions get SetBombSeed.
    /// </summary>
    protected IEnumerator StartBombBinderMission(bool shouldBeLocked)
    {
        logger.Debug("StartBombBinderMission");

        BombBinder bomb = GameObject.FindObjectOfType<BombBinder>();

        bool isTutorial = MissionManager.Instance.GetMission(currentMissionData.MissionID).IsTutorial;

        yield return GoToDetailPage(shouldBeLocked);

        if (isTutorial)
        {
            yield return ChangeToAndSelect(bomb.TutorialDetailPage.StartButton);
        }
        else
        {
            this.SetBombSeed();
            yield return ChangeToAndSelect(bomb.MissionDetailPage.StartButton);
        }
    }

    /// <summary>
    /// Opens the binder and, unless already on a detail page of the right kind, finds the mission's
    /// table-of-contents page, flips to it and selects the mission's entry. Each failure is logged
    /// and ends the routine without selecting the entry. Failures are: the mission is not in the
    /// binder, it has no entry, it is locked, or it is in an unexpected lock state.
    /// </summary>
    protected IEnumerator GoToDetailPage(bool shouldBeLocked)
    {
        logger.DebugFormat("GoToDetailPage: {0}", currentMissionData.MissionID);

        BombBinder bombBinder = GameObject.FindObjectOfType<BombBinder>();
        yield return PickupHoldable(bombBinder.GetComponent<FloatingHoldable>());
        Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();

        // A detail page that is not a table-of-contents page is left through its back button
        // first, and the selection is read again.
        if (currentSelectable.Parent.GetComponent<MissionTableOfContentsPage>() == null &&
            currentSelectable.Parent.GetComponent<DetailPage>() != null)
        {
            yield return ChangeToAndSelect(currentSelectable.Parent.GetComponent<DetailPage>().BackButton);
            currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
        }

        bool isTutorial = MissionManager.Instance.GetMission(currentMissionData.MissionID).IsTutorial;
        // The check is by page type only: a tutorial detail page for a tutorial mission, a mission
        // detail page otherwise.
        bool alreadyOnDesiredDetailPage = isTutorial && currentSelectable.Parent.GetComponent<TutorialDetailPage>() != null ||
            !isTutorial && currentSelectable.Parent.GetComponent<MissionDetailPage>() != null;

        if (!alreadyOnDesiredDetailPage)
        {
            int desiredToCIndex;
            int desiredPageIndex;
            MissionTableOfContentsMissionEntry missionEntry;
            bool foundMission = bombBinder.MissionTableOfContentsPageManager.FindMissionInBinder(currentMissionData.MissionID, out desiredToCIndex, out desiredPageIndex, out missionEntry);
            if (!foundMission)
            {
                logger.ErrorFormat("Failed to find mission in binder: {0}", currentMissionData.MissionID);
                yield break;
            }

            // Flips one page per press, re-reading the current page each time. Example: desired
            // page 3 from page 1 presses Next twice; from page 5 it presses Previous twice.
            int currentPageIndex = bombBinder.MissionTableOfContentsPageManager.GetCurrentPage();
            if (desiredPageIndex < currentPageIndex)
            {
                while (desiredPageIndex < currentPageIndex)
                {
                    yield return ChangeToAndSelect(bombBinder.MissionTableOfContentsPageManager.CurrentToCPage.PreviousButton.GetComponent<Selectable>());
                    currentPageIndex = bombBinder.MissionTableOfContentsPageManager.GetCurrentPage();
                }
            }
            else
            {
                while (desiredPageIndex > currentPageIndex)
                {
                    yield return ChangeToAndSelect(bombBinder.MissionTableOfContentsPageManager.CurrentToCPage.NextButton.GetComponent<Selectable>());
                    currentPageIndex = bombBinder.MissionTableOfContentsPageManager.GetCurrentPage();
                }
            }
            if (missionEntry == null)
            {
                logger.ErrorFormat("Failed to find mission in ToC: {0}", currentMissionData.MissionID);
                yield break;
            }
            // With shouldBeLocked, the routine always stops here, locked or not. Only the log
            // level tells the two outcomes apart.
            if (shouldBeLocked)
            {
                if (missionEntry.IsUnlocked)
                {
                    logger.ErrorFormat("Mission {0} is unlocked but we expected to be locked!", currentMissionData.MissionID);
                    yield break;
                }
                else
                {
                    logger.DebugFormat("Mission {0} is locked as expected!", currentMissionData.MissionID);
                    yield break;
                }
            }
            if (!missionEntry.IsUnlocked)
            {
                logger.ErrorFormat("Mission is locked and cannot be run right now!: {0}", currentMissionData.MissionID);
                yield break;
            }
            yield return ChangeToAndSelect(missionEntry.Selectable);
        }
    }

    /// <summary>
    /// Polls the active Unity scene name at each frame end. The polling runs inside a
    /// TimeoutCoroutine scope built from DefaultTimeout, with its real-time flag set.
    /// </summary>
    public IEnumerator WaitForUnityActiveScene(string sceneName)
    {
        logger.DebugFormat("WaitForUnityActiveScene: {0} (current: {1})", sceneName, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        using (var t = new TimeoutCoroutine(this.DefaultTimeout, true))
        {
            while (!UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals(sceneName))
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }
    /// <summary>
    /// Same polling pattern for the game's SceneManager state. A null SceneManager counts as not
    /// there yet.
    /// </summary>
    public IEnumerator WaitForState(SceneManager.State state)
    {
        logger.DebugFormat("WaitForState: {0} (current: {1})", state, SceneManager.Instance == null ? "null" : SceneManager.Instance.CurrentState.ToString());

        using (var t = new TimeoutCoroutine(this.DefaultTimeout, true))
        {
            while (SceneManager.Instance == null || SceneManager.Instance.CurrentState != state)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Records the actual seed, picks up the bomb, then loops until the bomb is solved or has
    /// detonated. Each pass picks one component, makes sure it is selected, and runs one solve
    /// step. A module may therefore take many passes, and a ready non-solvable component can be
    /// handled between them.
    /// </summary>
    public IEnumerator SolveBomb()
    {
        logger.Debug("SolveBomb");
        Bomb bomb = GameObject.FindObjectOfType<Bomb>();

        // Mission data is optional here. Without it, the seed is simply not recorded.
        if (currentMissionData != null)
        {
            // Update to make sure we captured the actual seed.
            currentMissionData.ActualBombSeed = bomb.Seed;
        }

        yield return PickupHoldable(bomb.GetComponent<FloatingHoldable>());

        while (!SceneManager.Instance.GameplayState.Bomb.IsSolved() && !SceneManager.Instance.GameplayState.Bomb.HasDetonated)
        {
            BombComponent component = GetComponentToSolve(bomb);

            if (component != null)
            {
                currentComponent = component;
                // Select the component we need to see (probably no-op, but possible we are solving a module and deviated from the plan).
                yield return SelectComponent(component);
                // Then solve it.
                yield return solvers[component.ComponentType].PerformSolveStep(component);
            }
            else
            {
                // Wait a frame if we can't find something we know how to solve so presumably another component will SOON
                // within a set amount of time, otherwise we'll eventually explode the bomb.
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Stops once the solved count rises above the count read after pickup, or the bomb detonates.
    /// Example: with 5 solvable and 2 solved, it loops until 3 are solved. With nothing left
    /// unsolved, it returns right after the pickup. Unlike SolveBomb, it does not record the seed.
    /// </summary>
    public IEnumerator SolveSingleModule()
    {
        logger.Debug("SolveSingleModule");
        Bomb bomb = GameObject.FindObjectOfType<Bomb>();
        yield return PickupHoldable(bomb.GetComponent<FloatingHoldable>());
        int solvableCount = bomb.GetSolvableComponentCount();
        int currentSolvedCount = bomb.GetSolvedComponentCount();
        if (solvableCount > currentSolvedCount)
        {
            while (bomb.GetSolvedComponentCount() <= currentSolvedCount && !SceneManager.Instance.GameplayState.Bomb.HasDetonated)
            {
                BombComponent component = GetComponentToSolve(bomb);

                if (component != null)
                {
                    currentComponent = component;
                    // Select the component we need to see (probably no-op, but possible we are solving a module and deviated from the plan).
                    yield return SelectComponent(component);
                    // Then solve it.
                    yield return solvers[component.ComponentType].PerformSolveStep(component);
                }
                else
                {
                    // Wait a frame if we can't find something we know how to solve so presumably another component will SOON
                    // within a set amount of time, otherwise we'll eventually explode the bomb.
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        yield break;
    }

    /// <summary>
    /// Same loop as SolveBomb, but using GetComponentToStrike and PerformStrikeStep. It keeps
    /// causing strikes until detonation, or until the bomb ends up solved.
    /// </summary>
    public IEnumerator StrikeExplodeBomb()
    {
        logger.Debug("StrikeExplodeBomb");
        Bomb bomb = GameObject.FindObjectOfType<Bomb>();

        if (currentMissionData != null)
        {
            // Update to make sure we captured the actual seed.
            currentMissionData.ActualBombSeed = bomb.Seed;
        }

        yield return PickupHoldable(bomb.GetComponent<FloatingHoldable>());

        while (!SceneManager.Instance.GameplayState.Bomb.IsSolved() && !SceneManager.Instance.GameplayState.Bomb.HasDetonated)
        {
            BombComponent component = GetComponentToStrike(bomb);

            if (component != null)
            {
                currentComponent = component;
                // Select the component we need to see (probably no-op, but possible we are solving a module and deviated from the plan).
                yield return SelectComponent(component);
                // Then solve it.
                yield return solvers[component.ComponentType].PerformStrikeStep(component);
            }
            else
            {
                // Wait a frame if we can't find something we know how to strike so presumably another component will SOON
                // within a set amount of time, otherwise we'll eventually explode the bomb.
                yield return new WaitForEndOfFrame();
            }
        }

        yield break;
    }

    /// <summary>
    /// Holds the bomb and presses nothing until it is solved or detonates, leaving the timer to run
    /// out. The seed is still recorded first.
    /// </summary>
    public IEnumerator TimeExplodeBomb()
    {
        logger.Debug("TimeExplodeBomb");
        Bomb bomb = GameObject.FindObjectOfType<Bomb>();

        if (currentMissionData != null)
        {
            // Update to make sure we captured the actual seed.
            currentMissionData.ActualBombSeed = bomb.Seed;
        }

        yield return PickupHoldable(bomb.GetComponent<FloatingHoldable>());

        while (!SceneManager.Instance.GameplayState.Bomb.IsSolved() && !SceneManager.Instance.GameplayState.Bomb.HasDetonated)
        {
            yield return new WaitForEndOfFrame();
        }

        yield break;
    }

    /// <summary>
    /// Waits for the LearnMoreScreen, then keeps selecting one of its options while the selection
    /// is still a direct child of that screen. The VR layout uses child 0 and the non-VR layout
    /// child 1. VerifyState only logs a wrong state, so the routine continues either way.
    /// </summary>
    public IEnumerator HandleGameOverview()
    {
        logger.Debug("HandleGameOverview");

        this.VerifyState(SceneManager.State.Unlock);

        yield return this.WaitForScreen<LearnMoreScreen>();

        // VR has a different child setup from non-VR, so ensure that we are always selecting the middle option.
        LearnMoreScreenVR vrScreen = MenuManager.Instance.CurrentScreen.GetComponent<LearnMoreScreenVR>();
        LearnMoreScreenNonVR nonVRScreen = MenuManager.Instance.CurrentScreen.GetComponent<LearnMoreScreenNonVR>();

        if (vrScreen != null)
        {
            while (KTInputManager.Instance.SelectableManager.GetCurrentSelectable() != null &&
                KTInputManager.Instance.SelectableManager.GetCurrentSelectable().Parent != null &&
                KTInputManager.Instance.SelectableManager.GetCurrentSelectable().Parent == vrScreen.GetComponent<Selectable>())
            {
                yield return ChangeToAndSelect(vrScreen.GetComponent<Selectable>().Children[0]);
            }
        }
        else if (nonVRScreen != null)
        {
            while (KTInputManager.Instance.SelectableManager.GetCurrentSelectable() != null &&
                KTInputManager.Instance.SelectableManager.GetCurrentSelectable().Parent != null &&
                KTInputManager.Instance.SelectableManager.GetCurrentSelectable().Parent == nonVRScreen.GetComponent<Selectable>())
            {
                yield return ChangeToAndSelect(nonVRScreen.GetComponent<Selectable>().Children[1]);
            }
        }
        else
        {
            logger.Error("Unrecognized screen type!");
        }
    }

    /// <summary>
    /// Polls once per frame until there is a current selectable, a current menu screen, and a
    /// component of type T on that screen. It runs inside a TimeoutCoroutine scope with useRealTime
    /// false. The class constraint is what allows T to be compared with null.
    /// </summary>
    public IEnumerator WaitForScreen<T>() where T : class
    {
        logger.DebugFormat("Waiting for {0}", typeof(T));
        using (var t = new TimeoutCoroutine(this.DefaultTimeout, useRealTime: false))
        {
            Selectable currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
            MenuScreen currentScreen = MenuManager.Instance.CurrentScreen;
            T desiredScreenComponent = MenuManager.Instance.CurrentScreen == null ? null : MenuManager.Instance.CurrentScreen.GetComponent<T>();
            while (currentSelectable == null || currentScreen == null || desiredScreenComponent == null)
            {
                yield return new WaitForEndOfFrame();
                currentSelectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
                currentScreen = MenuManager.Instance.CurrentScreen;
                desiredScreenComponent = MenuManager.Instance.CurrentScreen == null ? null : MenuManager.Instance.CurrentScreen.GetComponent<T>();

            }
        }
    }

    /// <summary>
    /// Steps through the controls tutorial, waiting on its state each time and then doing what that
    /// state asks. It picks bomb 1, cuts its wire at index 2, picks up bomb 2, presses its button,
    /// and rotates until the rotate state ends. It then presses Deselect twice and confirms the
    /// completion screen. The WaitUntil waits here run with no timeout.
    /// </summary>
    public IEnumerator HandleGamepadTutorial()
    {
        logger.Debug("HandleGamepadTutorial");

        this.VerifyState(SceneManager.State.Unlock);

        yield return this.WaitForScreen<ControlsTutorialIntro>();

        // Wait for the screen to actually be ready for accepting input, as it's a heavy animated screen change.
        yield return new WaitUntil(() =>
        {
            // Ready means the selection's parent is the intro screen's own Selectable.
            return KTInputManager.Instance.GetCurrentSelectable() != null &&
                KTInputManager.Instance.GetCurrentSelectable().Parent != null &&
                KTInputManager.Instance.GetCurrentSelectable().Parent == MenuManager.Instance.CurrentScreen.GetComponent<ControlsTutorialIntro>().GetComponent<Selectable>();
        });
        yield return this.Select();

        yield return this.WaitForScreen<ControlsTutorialScreen>();
        ControlsTutorialScreen tutorial = MenuManager.Instance.CurrentScreen.GetComponent<ControlsTutorialScreen>();

        yield return new WaitUntil(() =>
        {
            return tutorial.CurrentState == ControlsTutorialScreen.State.SelectBomb;
        });

        // State: SelectBomb
        yield return ChangeToAndSelect(tutorial.Bomb1.GetComponent<Selectable>());

        yield return new WaitUntil(() =>
        {
            return tutorial.CurrentState == ControlsTutorialScreen.State.CutWire;
        });

        // State: CutWire
        TutorialWireSetComponent wires = tutorial.Bomb1.GetComponentInChildren<TutorialWireSetComponent>();
        yield return ChangeToAndSelect(wires.GetComponent<Selectable>());
        // The wire module is entered first, then the wire at index 2 within it is selected.
        yield return ChangeToAndSelect(wires.wires[2].GetComponent<Selectable>());
        
        
        // State: SelectNewBombA OR SelectNewBombB (bomb is Bomb2 which is on my table).
        yield return new WaitUntil(() =>
        {
            return tutorial.CurrentState == ControlsTutorialScreen.State.SelectNewBombA || tutorial.CurrentState == ControlsTutorialScreen.State.SelectNewBombB;
        });

        // pick up bomb
        yield return PickupHoldable(tutorial.Bomb2.GetComponent<FloatingHoldable>());

        // State: Buttons (bomb is Bomb2 which is now being held).
        yield return new WaitUntil(() =>
        {
            return tutorial.CurrentState == ControlsTutorialScreen.State.PressButton;
        });
        TutorialButtonComponent button = tutorial.Bomb2.GetComponentInChildren<TutorialButtonComponent>();
        yield return ChangeToAndSelect(button.GetComponent<Selectable>());
        yield return ChangeToAndSelect(button.button.GetComponent<Selectable>());

        // rotate bomb, strikes? spin endless until it says rotation is done
        yield return new WaitUntil(() =>
        {
            return tutorial.CurrentState == ControlsTutorialScreen.State.Rotate;
        });
        // Rotates one tap at a time and re-checks the state after each tap, since the tutorial
        // decides how many rotations are needed.
        while (tutorial.CurrentState == ControlsTutorialScreen.State.Rotate)
        {
            yield return RotateLeft();
        }

        // Done!
        yield return new WaitUntil(() =>
        {
            return tutorial.CurrentState == ControlsTutorialScreen.State.DeselectAndFinish;
        });
        yield return LetGo();
        yield return LetGo();

        yield return this.WaitForScreen<ControlsTutorialComplete>();

        // Wait for the screen to actually be ready for accepting input, as it's a heavy animated screen change.
        yield return new WaitUntil(() =>
        {
            return KTInputManager.Instance.GetCurrentSelectable() != null &&
                KTInputManager.Instance.GetCurrentSelectable().Parent != null &&
                KTInputManager.Instance.GetCurrentSelectable().Parent == MenuManager.Instance.CurrentScreen.GetComponent<ControlsTutorialComplete>().GetComponent<Selectable>();
        });
        yield return Select();
    }

    /// <summary>
    /// Selects children of the verification screen's Selectable at indices 1, 4 and 0, logged as
    /// entries 2, 4 and 1. It then selects index 15 to submit. Each press waits for navigation to
    /// finish before the next.
    /// </summary>
    public IEnumerator HandleVerificationScreen()
    {
        logger.Debug("HandleVerificationScreen");

        this.VerifyState(SceneManager.State.Unlock);

        yield return this.WaitForScreen<VerificationScreen>();

        Selectable verificationSelectable = MenuManager.Instance.CurrentScreen.GetComponent<VerificationScreen>().GetComponent<Selectable>();

        // In order of presses on the real screen, these are the children select indices.
        logger.Debug("Entering code: 2");
        yield return ChangeToAndSelect(verificationSelectable.Children[1]);

        logger.Debug("Entering code: 4");
        yield return ChangeToAndSelect(verificationSelectable.Children[4]);

        logger.Debug("Entering code: 1");
        yield return ChangeToAndSelect(verificationSelectable.Children[0]);

        logger.Debug("Submitting code");
        yield return ChangeToAndSelect(verificationSelectable.Children[15]);
    }

    public IEnumerator TakeScreenshot(int renderWidth, int renderHeight, string customFilename = null,
        bool disableHighlights = true, bool allLanguages = false, Camera cameraToCopy = null)
    {
        // Delegates to the Rect overload with the unit rectangle, passing all other arguments
        // unchanged.
        yield return TakeScreenshot(new Rect(0, 0, 1, 1), // The whole screen
            renderWidth, renderHeight, customFilename, disableHighlights, allLanguages, cameraToCopy);
    }

    public IEnumerator TakeScreenshot(Rect viewRect,
        int renderWidth, int renderHeight, string customFilename = null, bool disableHighlights = true, 
        bool allLanguages = false, Camera cameraToCopy = null)
    {
        // Hides the test manager's GUI and, by default, switches off every Highlightable. It then
        // waits for the frame to finish rendering before capturing through screenshotCapture. The
        // all-languages capture is a coroutine; the single capture is a plain call. DrawOnGUI is
        // restored afterwards, but highlights are not turned back on here.
        bool prevDrawOnGUI = TestManager.Instance.DrawOnGUI;
        TestManager.Instance.DrawOnGUI = false;

        if (disableHighlights)
        {
            Highlightable[] highlightables = GameObject.FindObjectsOfType<Highlightable>();
            foreach (Highlightable highlightable in highlightables)
            {
                highlightable.Off();
            }
        }

        //Wait for end of frame to make sure everything is rendered before capturing.
        yield return new WaitForEndOfFrame();

        if (allLanguages)
        {
            yield return screenshotCapture.TakeCroppedScreenshotAllLanguagesRoutine(viewRect, customFilename,
                cameraToCopy, renderWidth, renderHeight);
        }
        else
        {
            screenshotCapture.TakeCroppedScreenshot(viewRect, customFilename,
                cameraToCopy, renderWidth, renderHeight);
        }

        TestManager.Instance.DrawOnGUI = prevDrawOnGUI;
    }

    /// <summary>
    /// Logs an error on a mismatch and returns normally, so callers keep going in the wrong state.
    /// </summary>
    protected void VerifyState(SceneManager.State expectedState)
    {
        if (SceneManager.Instance.CurrentState != expectedState)
        {
            logger.ErrorFormat("Wrong state! Expected: {0} Actual: {1}", expectedState, SceneManager.Instance.CurrentState);
        }
    }
}
