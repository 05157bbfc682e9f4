// Input: the player's input file, the input hub, rumble, the bot's virtual gamepad, the selection tree, holdables,
// gamepad, mouse, camera rigs, overrides, device profiles, SimpleJSON, the input
// buffer scene, the motion tutorial, and the VR, gaze, 3-DOF and touch paths on a machine without them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Input;
using Assets.Scripts.Missions;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;
using Assets.Scripts.Test;
using Assets.Scripts.VR;
using EngineStandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Works the game's input from outside, as a player would: each test boots the setup room or
    /// starts a round through GameHarness, then drives a virtual pad, a mouse, raw InputState keys
    /// and joystick buttons, a player input file or a DefuseBot, steps the engine, and checks the
    /// selection tree held by KTInputManager's SelectableManager, hold states, the control type,
    /// the current device, rumble and what the input-based overrides make. Pads and mice are
    /// disposable helpers, so most tests hold them in using blocks that let them go before the test
    /// ends. Waits are asserted true so a stall fails at the wait itself.
    /// </summary>
    public class InputTests
    {
        /// <summary>
        /// Read through KTInputManager.Instance on every use, so it follows whichever input manager
        /// the latest boot made.
        /// </summary>
        private static SelectableManager Selection
        {
            get { return KTInputManager.Instance.SelectableManager; }
        }

        /// <summary>
        /// Boots to the main scene with true passed to RecordUnlockStepsDone and reports whether
        /// the boot got there; every caller asserts it.
        /// </summary>
        private static bool BootToSetupRoom()
        {
            return GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true));
        }

        [Fact]
        public void ThePlayersInputFileTakesAPadPastTheTitleIntoTheBinderAndStartsTheFirstMission()
        {
            // A fresh data folder, with progression marking the game overview watched and the
            // controls tutorial done.
            string dir = AutomatedTestingTests.NewDataFolder();
            File.WriteAllText(Path.Combine(dir, "progression.xml"), "<ProgressionData><HasWatchedGameOverview>true</HasWatchedGameOverview>"
                + "<HasCompletedControlsTutorial>true</HasCompletedControlsTutorial><LastUnlockedBombClass>241</LastUnlockedBombClass></ProgressionData>");
            // Claim the pad, leave the title, open the binder, two entries down past the tutorials, the mission, Start.
            File.WriteAllLines(Path.Combine(dir, "input.txt"), new[] { "0 joystick Pad", "300 joystickbutton 1 0 down", "305 joystickbutton 1 0 up",
                "330 joystickbutton 1 0 down", "335 joystickbutton 1 0 up", "400 joystickbutton 1 0 down", "405 joystickbutton 1 0 up",
                "430 joystickaxis 1 2 -1", "435 joystickaxis 1 2 0", "445 joystickaxis 1 2 -1", "450 joystickaxis 1 2 0",
                "460 joystickbutton 1 0 down", "465 joystickbutton 1 0 up", "510 joystickbutton 1 0 down", "515 joystickbutton 1 0 up" });

            // Every press in the file is a down line and an up line five apart, and each move down
            // sets axis 2 to -1 then back to 0, so each input is a separate edge; the player runs
            // for 700 frames, well past the last line at 515, and only its log is checked.
            string log = AutomatedTestingTests.PlayerLog(dir, "--input", "input.txt", "--frames", "700");

            // Reaching SetupState and the mission start must both show in the log.
            Assert.Contains("Enter SetupState", log);
            Assert.Contains("Starting mission firsttime", log);
        }

        [Fact]
        public void TheBotsVirtualGamepadPicksUpTheBombEntersAModuleHoldsItsButtonAndBacksOut()
        {
            // A round with only the big button, so the bomb and the module are each unique to
            // find.
            GameHarness.StartRound(3, 300f, 3, ComponentTypeEnum.BigButton);
            FloatingHoldable bomb = Object.FindObjectOfType<Bomb>().GetComponent<FloatingHoldable>();
            ButtonComponent module = Object.FindObjectOfType<ButtonComponent>();
            DefuseBot bot = GameHarness.AddDefuseBot();

            // The first Select lifts the bomb into the hand and leaves the selection on the module
            // of the face in view.
            Assert.True(GameHarness.RunBotRoutine(bot.Select()));
            Assert.Same(bomb, Selection.GetCurrentFloatingHoldable());
            Assert.Equal(FloatingHoldable.HoldStateEnum.Held, bomb.HoldState);
            Assert.Same(module.GetComponent<Selectable>(), GameHarness.Current);

            // A second Select enters the module, onto its button.
            Assert.True(GameHarness.RunBotRoutine(bot.Select()));
            Assert.Same(module.Button.GetComponent<Selectable>(), GameHarness.Current);
            // The button is held for a second of game time before IsHolding is read, then
            // released.
            Assert.True(GameHarness.RunBotRoutine(bot.SelectAndHold()));
            GameHarness.RunGameSeconds(1f);
            Assert.True(module.IsHolding);
            Assert.True(GameHarness.RunBotRoutine(bot.ReleaseHeldSelection()));
            Assert.False(module.IsHolding);

            // Dropping the bomb clears the held object and returns the selection to the bomb
            // itself.
            Assert.True(GameHarness.RunBotRoutine(bot.DropHoldable()));
            Assert.Null(Selection.GetCurrentFloatingHoldable());
            Assert.Same(bomb.GetComponent<Selectable>(), GameHarness.Current);
        }

        [Fact]
        public void APickedUpBinderComesToTheHandAndGoesBackToItsRestSpot()
        {
            Assert.True(BootToSetupRoom());
            // The binder's FloatingHoldable and its position at rest, taken before any input.
            FloatingHoldable binder = SceneManager.Instance.SetupState.Room.GetComponent<SetupRoom>().BombBinder.GetComponent<FloatingHoldable>();
            Vector3 rest = binder.transform.position;
            using (GameHarness.Pad pad = new GameHarness.Pad().TakeControl())
            {
                // One Select tap picks the binder up; a second later it must be held.
                pad.Tap(pad.Actions.Select);
                GameHarness.RunGameSeconds(1f);

                Assert.Equal(FloatingHoldable.HoldStateEnum.Held, binder.HoldState);
                // The hand point lies FocusDistance along the hold target's forward axis; the
                // binder must be within 1 cm of it.
                Vector3 hand = binder.HoldableTarget.transform.position + binder.HoldableTarget.transform.forward * binder.FocusDistance;
                Assert.True(Vector3.Distance(hand, binder.transform.position) < 0.01f, binder.transform.position + " " + hand);

                // Deselect is tapped until nothing is held, at most five times, since one tap may
                // only back out one step.
                for (int i = 0; i < 5 && Selection.GetCurrentFloatingHoldable() != null; i++)
                {
                    pad.Tap(pad.Actions.Deselect);
                }
                // Just after it is let go the binder is on its way back; a second later it is idle
                // within 1 mm of where it started.
                Assert.Equal(FloatingHoldable.HoldStateEnum.ReturningToPosition, binder.HoldState);
                GameHarness.RunGameSeconds(1f);
                Assert.Equal(FloatingHoldable.HoldStateEnum.Idle, binder.HoldState);
                Assert.True(Vector3.Distance(rest, binder.transform.position) < 0.001f);
            }
        }

        [Fact]
        public void TheRightStickTurnsTheHeldBombOverToItsRearFace()
        {
            GameHarness.StartRound(3, 300f, 3, ComponentTypeEnum.BigButton, ComponentTypeEnum.Wires);
            using (GameHarness.Pad pad = new GameHarness.Pad().TakeControl())
            {
                // Picks the bomb up, which shows its front face first.
                pad.Tap(pad.Actions.Select);
                Assert.Equal(FaceEnum.Front, KTInputManager.Instance.GetActiveFace());

                // RotateLeft is held until the rear face is active, up to 300 steps, and only then
                // released.
                pad.Hold(pad.Actions.RotateLeft);
                Assert.True(Engine.RunUntil(() => KTInputManager.Instance.GetActiveFace() == FaceEnum.Rear, 300));
                pad.Release(pad.Actions.RotateLeft);

                // Turning over also moves the selection onto a selectable whose parent is the rear
                // face.
                Assert.Equal("RearFace", GameHarness.Current.Parent.name);
            }
        }

        [Fact]
        public void HoldingTheBigButtonRumblesThePadBriefly()
        {
            GameHarness.StartRound(3, 300f, 3, ComponentTypeEnum.BigButton);
            using (GameHarness.Pad pad = new GameHarness.Pad().TakeControl())
            {
                // Two Select taps lift the bomb and enter the module; the third press is held a
                // second on the big button.
                pad.Tap(pad.Actions.Select);
                pad.Tap(pad.Actions.Select);
                pad.Hold(pad.Actions.Select);
                GameHarness.RunGameSeconds(1f);
                pad.Release(pad.Actions.Select);

                // Full strength, 1, was sent to the pad at some point, and the motor reads 0 again
                // afterwards.
                Assert.Contains(1f, pad.Device.Sent);
                Assert.Equal(0f, pad.Device.Motor);
            }
        }

        [Theory]
        [InlineData(false, 2)]
        [InlineData(true, 0)]
        public void PressingPastTheRightEdgeOfABombFaceWrapsOnlyWhereTheFaceAllowsIt(bool wrap, int expectedX)
        {
            GameHarness.StartRound(3, 300f, 3, ComponentTypeEnum.BigButton);
            using (GameHarness.Pad pad = new GameHarness.Pad().TakeControl())
            {
                pad.Tap(pad.Actions.Select);
                // Set after the bomb is lifted, when the current selectable's parent is the face
                // whose wrapping is being chosen.
                GameHarness.Current.Parent.AllowSelectionWrapX = wrap;
                // Two presses right reach x = 2, the right edge here.
                pad.Tap(pad.Actions.ChangeSelectionRight);
                pad.Tap(pad.Actions.ChangeSelectionRight);
                Assert.Equal(2, GameHarness.Current.x);

                // A third press past the edge wraps to x = 0 only with wrapping allowed; without
                // it the selection stays at 2, and it stays on row 0 either way.
                pad.Tap(pad.Actions.ChangeSelectionRight);

                Assert.Equal(expectedX, GameHarness.Current.x);
                Assert.Equal(0, GameHarness.Current.y);
            }
        }

        [Fact]
        public void EscapeInTheSetupRoomPicksUpTheDossierAndAgainPutsItDown()
        {
            Assert.True(BootToSetupRoom());
            // The setup room's dossier, whose FloatingHoldable Escape toggles.
            MainMenu dossier = SceneManager.Instance.SetupState.Room.GetComponent<SetupRoom>().MainMenu;
            using (new GameHarness.Mouse())
            {
                // Each Escape goes through PressKey: one step down, a release and two more steps.
                PressKey(KeyCode.Escape);
                Assert.Same(dossier.FloatingHoldable, Selection.GetCurrentFloatingHoldable());

                PressKey(KeyCode.Escape);
                // The second Escape lets go, and the dossier heads back to its rest spot.
                Assert.Null(Selection.GetCurrentFloatingHoldable());
                Assert.Equal(FloatingHoldable.HoldStateEnum.ReturningToPosition, dossier.FloatingHoldable.HoldState);
            }
        }

        [Fact]
        public void TheControlSchemeFollowsTheDeviceUsedLast()
        {
            Assert.True(BootToSetupRoom());
            using (GameHarness.Mouse mouse = new GameHarness.Mouse())
            using (GameHarness.Pad pad = new GameHarness.Pad().TakeControl())
            {
                // A click puts the game in mouse control with the cursor shown.
                mouse.Click(0);
                Assert.Equal(ControlType.Mouse, KTInputManager.Instance.CurrentControlType);
                Assert.True(Cursor.visible);

                // A pad tap then switches to gamepad, makes that pad the current device and hides
                // the cursor.
                pad.Tap(pad.Actions.Select);
                Assert.Equal(ControlType.Gamepad, KTInputManager.Instance.CurrentControlType);
                Assert.Same(pad.Device, KTInputManager.CurrentDevice);
                Assert.False(Cursor.visible);
            }
        }

        [Theory]
        [InlineData(0.2f, false)]
        [InlineData(1f, true)]
        public void ASecondPadTakesOverOnlyAfterHalfASecondWithoutPressesOnTheFirst(float idleSeconds, bool switches)
        {
            Assert.True(BootToSetupRoom());
            using (GameHarness.Pad first = new GameHarness.Pad().TakeControl())
            using (GameHarness.Pad second = new GameHarness.Pad())
            {
                // The first pad's Deselect marks it as last used, then the idle time runs: 0.2 s
                // is under half a second and 1 s is over it.
                first.Tap(first.Actions.Deselect);
                GameHarness.RunGameSeconds(idleSeconds);
                Selectable selected = GameHarness.Current;

                // The second pad presses Select after that gap.
                second.Tap(second.Actions.Select);

                // The current device changes only after the longer gap, and in either case the
                // press neither changes the selection nor picks anything up.
                Assert.Same(switches ? second.Device : first.Device, KTInputManager.CurrentDevice);
                Assert.Same(selected, GameHarness.Current);
                Assert.Null(Selection.GetCurrentFloatingHoldable());
            }
        }

        [Fact]
        public void AVirtualPressWithoutAPadControlIsRefusedWithAnError()
        {
            // Boots without going to the setup room, and the pad is never given control.
            GameHarness.NewWorld();
            GameHarness.Boot();
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            using (GameHarness.Pad pad = new GameHarness.Pad())
            {
                // Each action is asked of the pad's device directly; each must be refused with an
                // error ending in the text shown below.
                pad.Device.DoAction(pad.Actions.Menu, false);
                pad.Device.DoAction(pad.Actions.InspectToggle, false);

                Assert.Contains(log.Errors, e => e.EndsWith("No control configured for Start"));
                Assert.Contains(log.Errors, e => e.EndsWith("No device binding for action: Inspect Toggle"));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ThePointerOnTheLeftEdgeGlancesTheViewWhereTheRigAllowsIt(bool allowGlance)
        {
            Assert.True(BootToSetupRoom());
            // The rig's AllowGlance flag is set before any mouse input.
            FixedCameraRig rig = (FixedCameraRig)SceneManager.Instance.PlayerController.CameraRig;
            rig.AllowGlance = allowGlance;
            using (GameHarness.Mouse mouse = new GameHarness.Mouse())
            {
                // A click first, so the game is in mouse control before the pointer moves.
                mouse.Click(0);
                Assert.Equal(ControlType.Mouse, KTInputManager.Instance.CurrentControlType);

                // The pointer rests 2 px from the left edge at mid-height for 2 s.
                mouse.MoveTo(2f, Screen.height / 2f);
                GameHarness.RunGameSeconds(2f);

                // localEulerAngles reports 0 to 360, so a turn to the left reads as 360 less its
                // angle: 300 to 330 means 30 to 60 degrees left; without glance the yaw stays
                // exactly 0.
                float yaw = rig.YawControl.localEulerAngles.y;
                Assert.True(allowGlance ? yaw > 300f && yaw < 330f : yaw == 0f, "yaw " + yaw);
            }
        }

        [Fact]
        public void AShortRightClickPutsTheHeldBinderDown()
        {
            Assert.True(BootToSetupRoom());
            FloatingHoldable binder = SceneManager.Instance.SetupState.Room.GetComponent<SetupRoom>().BombBinder.GetComponent<FloatingHoldable>();
            using (GameHarness.Mouse mouse = new GameHarness.Mouse())
            using (GameHarness.Pad pad = new GameHarness.Pad().TakeControl())
            {
                // The pad picks the binder up, then a left click switches to mouse control while
                // it is still held.
                pad.Tap(pad.Actions.Select);
                mouse.Click(0);
                Assert.Same(binder, Selection.GetCurrentFloatingHoldable());

                // Right-clicks with 5 as the second argument, the short click of the test name,
                // until nothing is held, at most five times.
                for (int i = 0; i < 5 && Selection.GetCurrentFloatingHoldable() != null; i++)
                {
                    mouse.Click(1, 5);
                }

                Assert.Null(Selection.GetCurrentFloatingHoldable());
                Assert.Equal(FloatingHoldable.HoldStateEnum.ReturningToPosition, binder.HoldState);
            }
        }

        [Fact]
        public void ThePlayerStandsAtTheRoomsSpawnBehindTheFixedRigsCameraAndRecentringDoesNothingWithoutAHeadset()
        {
            Assert.True(BootToSetupRoom());
            PlayerController player = SceneManager.Instance.PlayerController;
            FixedCameraRig rig = Assert.IsType<FixedCameraRig>(player.CameraRig);
            // The player stands at the room's spawn, and the rig's centre camera is both the
            // player's main camera and Camera.main.
            Assert.Equal(SceneManager.Instance.SetupState.Room.GetComponent<Room>().PlayerSpawnPosition.position, player.transform.position);
            Assert.Same(rig.CenterCamera, player.GetMainCamera());
            Assert.Same(rig.CenterCamera, Camera.main);
            Quaternion look = rig.CenterCamera.transform.rotation;

            // Without a headset the fade and recentre leave the camera's rotation and the player's
            // position as they were, checked a second later.
            player.FadeAndRecenterCamera();
            GameHarness.RunGameSeconds(1f);

            Assert.Equal(look, rig.CenterCamera.transform.rotation);
            Assert.Equal(SceneManager.Instance.SetupState.Room.GetComponent<Room>().PlayerSpawnPosition.position, player.transform.position);
        }

        [Fact]
        public void ALongRumbleOutlastsAShortOneAndRumbleStopsWhenTurnedOffOrOutsideGamepadMode()
        {
            Assert.True(BootToSetupRoom());
            using (GameHarness.Mouse mouse = new GameHarness.Mouse())
            using (GameHarness.Pad pad = new GameHarness.Pad().TakeControl())
            {
                // An explosion rumble and a 0.5 settings-toggle rumble are started together.
                KTInputManager.Instance.AddExplosionVibration();
                KTInputManager.Instance.Vibrate(AbstractHapticUtil.HapticType.SettingsToggle, 0.5f);
                // At 0.4 s the motor reads 0.5, and by 0.9 s it is back to 0.
                GameHarness.RunGameSeconds(0.4f);
                Assert.Equal(0.5f, pad.Device.Motor);
                GameHarness.RunGameSeconds(0.5f);
                Assert.Equal(0f, pad.Device.Motor);

                // With rumble off, Sent is cleared so only what follows counts, and 0.2 s after an
                // explosion nothing positive has been sent.
                PlayerSettingsManager.Instance.PlayerSettings.RumbleEnabled = false;
                pad.Device.Sent.Clear();
                KTInputManager.Instance.AddExplosionVibration();
                GameHarness.RunGameSeconds(0.2f);
                Assert.DoesNotContain(pad.Device.Sent, v => v > 0f);

                // Turned back on, one step brings the motor to 1; a mouse click then switches to
                // mouse control and the next step stops it.
                PlayerSettingsManager.Instance.PlayerSettings.RumbleEnabled = true;
                KTInputManager.Instance.AddExplosionVibration();
                Engine.Step();
                Assert.Equal(1f, pad.Device.Motor);
                mouse.Click(0);
                Engine.Step();
                Assert.Equal(ControlType.Mouse, KTInputManager.Instance.CurrentControlType);
                Assert.Equal(0f, pad.Device.Motor);
            }
        }

        [Fact]
        public void ASecondInputManagerIsRefused()
        {
            GameHarness.NewWorld();
            GameHarness.Boot();
            KTInputManager first = KTInputManager.Instance;
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                // A second copy of the input manager prefab must log the refusal and leave the
                // first as Instance.
                Object.Instantiate(Resources.Load<GameObject>("All/Prefabs/KTInputManager"));

                Assert.Contains(log.Errors, e => e.Contains("Tried to instantiate a second Input Manager!"));
                Assert.Same(first, KTInputManager.Instance);
            }
        }

        [Theory]
        [InlineData(ControlType.Mouse, "MouseIcon(Clone)")]
        [InlineData(ControlType.Gamepad, "GamepadIcon(Clone)")]
        public void OverridesPickTheControlsPrefabAndTheFlatScreenTransformAndDropTheVRAndWindowsOnlyParts(ControlType controls, string expected)
        {
            GameHarness.NewWorld();
            GameHarness.Boot();
            KTInputManager.Instance.SetControlType(controls);
            // The holder stays inactive while the components are added and set, so they act only
            // when it is activated below, with their fields already filled.
            GameObject holder = new GameObject("Holder");
            holder.SetActive(false);
            PrefabOverride icon = holder.AddComponent<PrefabOverride>();
            icon.InputBasedOverride = true;
            icon.PathToMousePrefab = "Prefabs/ControlsIcons/Mouse";
            icon.PathToGamepadNonVRPrefab = "Prefabs/ControlsIcons/Gamepad";
            VRTransformOverride art = holder.AddComponent<VRTransformOverride>();
            // The flat-screen pose the holder must take.
            art.NonVRTransform = new GameObject("NonVRPose").transform;
            art.NonVRTransform.localPosition = new Vector3(0f, 1f, 2f);
            VRToggle vrOnly = Player.Scenes.Make<VRToggle>("VROnly", holder);
            vrOnly.DisableInNonVR = true;
            VRToggle flatOnly = Player.Scenes.Make<VRToggle>("FlatOnly", holder);
            flatOnly.DestroyInVR = true;
            PlatformToggle notOnWindows = Player.Scenes.Make<PlatformToggle>("NotOnWindows", holder);
            notOnWindows.DestroyOnWindows = true;

            // Activation plus one step lets each component act.
            holder.SetActive(true);
            Engine.Step();

            // The chosen icon prefab is made under the holder, named after its prefab with
            // (Clone).
            Assert.Equal(expected, icon.PrefabInstance.name);
            Assert.Same(holder.transform, icon.PrefabInstance.transform.parent);
            Assert.Equal(new Vector3(0f, 1f, 2f), holder.transform.localPosition);
            Assert.False(vrOnly.gameObject.activeSelf);
            Assert.True(flatOnly.gameObject.activeSelf);
            // Compares with Unity's == so a destroyed component counts as null.
            Assert.True(notOnWindows == null);
        }

        [Fact]
        public void APrefabOverrideWithNoPrefabAtItsPathLogsAnErrorAndMakesNothing()
        {
            GameHarness.NewWorld();
            GameHarness.Boot();
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                GameObject holder = new GameObject("Holder");
                holder.SetActive(false);
                PrefabOverride missing = holder.AddComponent<PrefabOverride>();
                // Only PathToPrefab is set, to a path with nothing there.
                missing.PathToPrefab = "Prefabs/Nowhere";
                holder.SetActive(true);

                Assert.Null(missing.PrefabInstance);
                // The error shows the path with PC/ put before it, so the lookup adds that prefix.
                Assert.Contains(log.Errors, e => e.Contains("no prefab at the path specified") && e.Contains("PC/Prefabs/Nowhere"));
            }
        }

        [Theory]
        [InlineData(ControlType.Gamepad, AbstractPlatformUtil.PlatformSubtypeEnum.NotApplicable, false, AbstractVRDevice.VRDeviceType.Null, "PC/PadFlat")]
        [InlineData(ControlType.Gamepad, AbstractPlatformUtil.PlatformSubtypeEnum.Oculus, true, AbstractVRDevice.VRDeviceType.Oculus, "PC/PadVR")]
        [InlineData(ControlType.Mouse, AbstractPlatformUtil.PlatformSubtypeEnum.OSX, false, AbstractVRDevice.VRDeviceType.Null, "PC/MouseOSX")]
        [InlineData(ControlType.Motion, AbstractPlatformUtil.PlatformSubtypeEnum.SteamVR, true, AbstractVRDevice.VRDeviceType.OpenVR, "SteamVR/Wand")]
        [InlineData(ControlType.Motion, AbstractPlatformUtil.PlatformSubtypeEnum.OculusQuest, true, AbstractVRDevice.VRDeviceType.Oculus, "PC/Quest")]
        [InlineData(ControlType.ThreeDOF, AbstractPlatformUtil.PlatformSubtypeEnum.GearVR, true, AbstractVRDevice.VRDeviceType.Oculus, "PC/GearVR")]
        [InlineData(ControlType.ThreeDOF, AbstractPlatformUtil.PlatformSubtypeEnum.Daydream, true, AbstractVRDevice.VRDeviceType.Null, "PC/Daydream")]
        public void AMaterialOverrideChoosesByControlsPlatformAndHeadset(ControlType controls, AbstractPlatformUtil.PlatformSubtypeEnum subtype, bool vr, AbstractVRDevice.VRDeviceType device, string expected)
        {
            GameObject holder = new GameObject("Chooser");
            holder.SetActive(false);
            MaterialOverride chooser = holder.AddComponent<MaterialOverride>();
            chooser.InputBasedOverride = true;
            // Every scheme gets its own name; the Oculus Touch one is set but no row below expects
            // it.
            chooser.PathToGamepadNonVRMaterial = "PadFlat";
            chooser.PathToGamepadMaterial = "PadVR";
            chooser.PathToMouseMaterial = "Mouse";
            chooser.PathToOSXMouseMaterial = "MouseOSX";
            chooser.PathToSteamVRControllerMaterial = "Wand";
            chooser.PathToOculusTouchMaterial = "Touch";
            chooser.PathToOculusQuestMotionMaterial = "Quest";
            chooser.PathToGearVRThreeDOFMaterial = "GearVR";
            chooser.PathToDaydreamMaterial = "Daydream";

            // GetPath puts the first argument and a slash before the chosen name, except for
            // SteamVR motion, where the result is SteamVR/Wand; the Quest row gets Quest rather
            // than Touch, and Daydream is chosen with no VR device type.
            Assert.Equal(expected, chooser.GetPath("PC", controls, subtype, vr, device));
        }

        [Fact]
        public void SimpleJsonParsesText()
        {
            // Only checks that the text parses to something not null.
            Assert.NotNull(OVRSimpleJSON.JSON.Parse("{\"controllers\": [\"left\", \"right\"], \"version\": 2}"));
        }

        [Fact]
        public void WithoutAHeadsetMotionControllersOrTouchScreenOnlyTheGamepadAndMouseSchemesAreBuiltAndChosen()
        {
            GameHarness.NewWorld();
            GameHarness.Boot();
            KTInputManager input = KTInputManager.Instance;
            // On this machine there is no VR mode, VR device or headset, and the player uses the
            // fixed rig.
            Assert.False(AbstractPlatformUtil.Instance.IsVRMode());
            Assert.Equal(AbstractVRDevice.VRDeviceType.Null, AbstractVRDevice.GetCurrentDeviceType());
            Assert.False(AbstractVRDevice.Instance.IsHMDPresent());
            Assert.IsType<FixedCameraRig>(AbstractPlatformUtil.Instance.PlayerController.CameraRig);
            // Only the gamepad and mouse schemes are built; the other five are null.
            Assert.NotNull(input.GamepadControls);
            Assert.NotNull(input.MouseControls);
            Assert.Null(input.GazeControls);
            Assert.Null(input.TouchpadControls);
            Assert.Null(input.ThreeDOFControls);
            Assert.Null(input.TouchControls);
            Assert.Null(input.MotionControls);

            input.SetControlType(ControlType.Gamepad);
            // Asking for each scheme that was not built, with the true flag, leaves the game in
            // gamepad control.
            foreach (ControlType type in new[] { ControlType.Gaze, ControlType.ThreeDOF, ControlType.Touch, ControlType.Motion })
            {
                input.SetControlType(type, true);
                Assert.Equal(ControlType.Gamepad, input.CurrentControlType);
            }
            Assert.False(input.IsMotionControlMode());
            Assert.Equal(0, Input.touchCount);
            // No touches, and an Oculus button on the left touch controller reads 0 against the
            // null device.
            Assert.Equal(0f, new OVRInputButtonSource(OVRInput.Button.One, OVRInput.Controller.LTouch).GetValue(InControl.InputDevice.Null));
        }

        [Fact]
        public void WithoutATutorialScreenTheControllerCalloutsStayDark()
        {
            GameHarness.NewWorld();
            GameHarness.Boot();
            TrackedControllerHighlights callouts = new GameObject("Callouts").AddComponent<TrackedControllerHighlights>();
            // Eight pulsing emissives fill every callout field so none is left unset.
            Assets.Scripts.Props.PulsingEmissive[] buttons = new Assets.Scripts.Props.PulsingEmissive[8];
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i] = new GameObject("Button" + i).AddComponent<Assets.Scripts.Props.PulsingEmissive>();
                buttons[i].Pulsing = true;
            }
            callouts.SelectButton = buttons[0];
            callouts.DeselectButton = buttons[1];
            callouts.Rotate = buttons[2];
            callouts.ChangeSel = buttons[3];
            callouts.L1 = buttons[4];
            callouts.L2 = buttons[5];
            callouts.R1 = buttons[6];
            callouts.R2 = buttons[7];

            // With no tutorial screen, one step turns all of them off.
            Engine.Step();

            Assert.All(buttons, b => Assert.False(b.Pulsing));
        }

        [Fact]
        public void OnAFlatScreenTheControlsTutorialIsTheGamepadOneNotTheMotionOne()
        {
            Assert.True(GameHarness.BootToMainScene());
            DefuseBot bot = GameHarness.MainBot();
            // The bot clears the game overview and the verification screen first, each asserted.
            Assert.True(GameHarness.RunMainBot(bot, bot.HandleGameOverview()));
            Assert.True(GameHarness.RunMainBot(bot, bot.HandleVerificationScreen()));

            // The gamepad tutorial coroutine is started, not awaited, and the test waits up to
            // 3000 steps for the controls tutorial screen.
            bot.StartCoroutine(bot.HandleGamepadTutorial());
            Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<ControlsTutorialScreen>() != null, 3000));

            // The motion-controls tutorial never appears, and motion control mode is off.
            Assert.Null(Object.FindObjectOfType<MotionControlsTutorialScreen>());
            Assert.False(KTInputManager.Instance.IsMotionControlMode());
        }

        [Theory]
        [InlineData(false, "Unity")]
        [InlineData(true, "InControl")]
        public void TheInputBufferSceneLogsButtonOnesPressHoldAndReleaseAfterItsLongFrame(bool useInControl, string backend)
        {
            GameHarness.NewWorld();
            List<string> log = new List<string>();
            // Collects every log message, to find the tester's report at the end.
            Application.logMessageReceived += (text, trace, type) => log.Add(text);
            // A static flag read by the scene, so it is set before Engine.Boot and set back
            // afterwards.
            InputBufferTester.useInControl = useInControl;
            using (new GameHarness.Mouse())
            using (GameHarness.Pad pad = new GameHarness.Pad())
            {
                Engine.Boot(Player.Scenes.InputBufferTestScene, Player.Scenes.GameAssembly, typeof(Engine).Assembly);
                Renderer tester = Object.FindObjectOfType<InputBufferTester>().GetComponent<Renderer>();
                Renderer pressedCube = GameObject.Find("InputCubePressed").GetComponent<Renderer>();
                // A one-step press of testButton2 turns the tester green.
                InputState.SetButton("testButton2", true);
                Engine.Step();
                InputState.SetButton("testButton2", false);
                Assert.Equal(Color.green, tester.material.color);
                Engine.Step();

                // Button one is pressed through the backend under test: the pad's Select for
                // InControl, testButton1 held two steps otherwise; either turns the pressed cube
                // green.
                if (useInControl)
                {
                    pad.Hold(pad.Actions.Select);
                }
                else
                {
                    InputState.SetButton("testButton1", true);
                    Engine.Run(2);
                }
                Assert.Equal(Color.green, pressedCube.material.color);
                if (useInControl)
                {
                    pad.Release(pad.Actions.Select);
                }
                else
                {
                    InputState.SetButton("testButton1", false);
                }

                // Within 30 steps of the release the report names the backend, says the long frame
                // completed and contains all three result strings, and tester and cube return to
                // grey.
                Assert.True(Engine.RunUntil(() => log.Any(l => l.Contains("Test complete")), 30));
                string report = log.Single(l => l.Contains("Test complete"));
                Assert.Contains("(" + backend + ")", report);
                Assert.Contains("Long frame completed", report);
                Assert.Contains(": 110", report);
                Assert.Contains(": 010", report);
                Assert.Contains(": 001", report);
                Assert.Equal(Color.grey, tester.material.color);
                Assert.Equal(Color.grey, pressedCube.material.color);
            }
            // Set back so later tests see the default.
            InputBufferTester.useInControl = false;
        }

        [Fact]
        public void MotionControllersSeenAsJoysticksNeverTakeOverAsAGamepadButAnUnknownJoystickDoes()
        {
            Assert.True(BootToSetupRoom());
            using (new GameHarness.Mouse())
            using (GameHarness.Pad pad = new GameHarness.Pad().TakeControl())
            {
                // Three motion controllers, then an ordinary gamepad, are plugged in by name.
                string[] controllers = { "Oculus Touch Controller - Left", "OpenVR Controller - Right", "Oculus Remote" };
                foreach (string controller in controllers)
                {
                    InputState.ConnectJoystick(controller);
                }
                InputState.ConnectJoystick("Generic Gamepad");
                // A second later each motion controller is listed under its own profile name, the
                // gamepad under its name, and no touchpad emulator appears.
                GameHarness.RunGameSeconds(1f);
                string[] attached = InControl.InputManager.Devices.Select(d => d.Name).ToArray();
                Assert.Contains("OculusTouchProfile", attached);
                Assert.Contains("SteamVRProfile", attached);
                Assert.Contains("OculusRemoteProfile", attached);
                Assert.Contains("Generic Gamepad", attached);
                Assert.DoesNotContain("TouchpadEmulatorProfile", attached);

                // Joysticks 1 to 3 pressed together must leave the test pad current; joystick 4
                // alone must make the generic gamepad current.
                PressJoystickButtons(1, 2, 3);
                Assert.Same(pad.Device, KTInputManager.CurrentDevice);

                PressJoystickButtons(4);
                Assert.Equal("Generic Gamepad", KTInputManager.CurrentDevice.Name);
            }
        }

        [Fact]
        public void UnpluggingThePadInUseLeavesTheGameWithoutACurrentDevice()
        {
            Assert.True(BootToSetupRoom());
            // Not in a using block, since disposing it is the unplugging under test.
            GameHarness.Pad pad = new GameHarness.Pad().TakeControl();
            Assert.Same(pad.Device, KTInputManager.CurrentDevice);

            // One step after unplugging, the current device is InputDevice.Null while the control
            // type stays gamepad.
            pad.Dispose();
            Engine.Step();

            Assert.Same(InControl.InputDevice.Null, KTInputManager.CurrentDevice);
            Assert.Equal(ControlType.Gamepad, KTInputManager.Instance.CurrentControlType);
        }

        [Fact]
        public void GlancingTurnsTheWorldCursorIntoAnArrowPointingThatWayAndBackIntoTheCursorAtTheCentre()
        {
            Assert.True(BootToSetupRoom());
            KTMouseCursor cursor = KTInputManager.Instance.MouseControls.Cursor;
            // The software cursor, with its own materials, so the renderer shows which one is in
            // use.
            cursor.UseHardwareCursor = false;
            cursor.ArrowMaterial = Player.Scenes.Blank();
            cursor.CursorMaterial = Player.Scenes.Blank();
            using (GameHarness.Mouse mouse = new GameHarness.Mouse())
            {
                mouse.Click(0);
                // After a click the pointer rests at the left edge for 0.5 s: the arrow material
                // shows, turned 90 degrees about z, within one decimal place.
                mouse.MoveTo(2f, Screen.height / 2f);
                GameHarness.RunGameSeconds(0.5f);
                Assert.Same(cursor.ArrowMaterial, cursor.GetComponent<Renderer>().sharedMaterial);
                Assert.Equal(90f, cursor.transform.localEulerAngles.z, 1);

                // Back at the centre the cursor material returns with no turn.
                mouse.MoveTo(Screen.width / 2f, Screen.height / 2f);
                GameHarness.RunGameSeconds(0.5f);
                Assert.Same(cursor.CursorMaterial, cursor.GetComponent<Renderer>().sharedMaterial);
                Assert.Equal(0f, cursor.transform.localEulerAngles.z, 1);
            }
        }

        [Fact]
        public void AnArrowCursorTurnedBelowMinus202DegreesStillFindsAnArrowImage()
        {
            GameHarness.NewWorld();
            GameHarness.Boot();
            KTMouseCursor cursor = KTInputManager.Instance.MouseControls.Cursor;

            // Record.Exception gives null when nothing is thrown, so the call must succeed at -300
            // degrees.
            Assert.Null(Record.Exception(() => cursor.SetCursor(KTMouseCursor.CursorModeEnum.Arrow, -300f)));
        }

        [Theory]
        [InlineData(false, 95f)]
        [InlineData(true, -95f)]
        public void TheRightStickPushedUpTiltsTheHeldBombToTheLimitTheWayTheSettingsSay(bool invert, float expectedTilt)
        {
            GameHarness.StartRound(3, 300f, 3, ComponentTypeEnum.BigButton);
            // InvertTiltControls is set before the bomb is lifted.
            PlayerSettingsManager.Instance.PlayerSettings.InvertTiltControls = invert;
            using (GameHarness.Pad pad = new GameHarness.Pad().TakeControl())
            {
                pad.Tap(pad.Actions.Select);
                // The tilt pad is attached and made the current device after the pad's Select has
                // already lifted the bomb.
                TiltPad stick = new TiltPad();
                InControl.InputManager.AttachDevice(stick);
                KTInputManager.Instance.SetCurrentDevice(stick);

                // A second of full up carries the tilt to its limit: 95 degrees, or -95 inverted,
                // within one decimal place.
                GameHarness.RunGameSeconds(1f);

                Assert.Equal(expectedTilt, Selection.GetHeldObjectTiltEulerAngles().x, 1);
                // Detached before the using block ends, so the always-up stick does not stay
                // attached.
                InControl.InputManager.DetachDevice(stick);
            }
        }

        [Fact]
        public void ALockedSelectionIgnoresMovesAndBackingOutOfItUntilUnlocked()
        {
            GameHarness.StartRound(3, 300f, 3, ComponentTypeEnum.BigButton);
            ButtonComponent module = Object.FindObjectOfType<ButtonComponent>();
            using (GameHarness.Pad pad = new GameHarness.Pad().TakeControl())
            {
                pad.Tap(pad.Actions.Select);
                // Locks on the module after the bomb is lifted; moving right then leaves the
                // module current.
                KTInputManager.Instance.LockSelection(module.GetComponent<Selectable>());
                pad.Tap(pad.Actions.ChangeSelectionRight);
                Assert.Same(module.GetComponent<Selectable>(), GameHarness.Current);

                // Entering the module's button still works, but backing out of it does not while
                // locked.
                pad.Tap(pad.Actions.Select);
                pad.Tap(pad.Actions.Deselect);
                Assert.Same(module.Button.GetComponent<Selectable>(), GameHarness.Current);

                // After unlocking, the same Deselect returns to the module.
                KTInputManager.Instance.UnlockSelection();
                pad.Tap(pad.Actions.Deselect);
                Assert.Same(module.GetComponent<Selectable>(), GameHarness.Current);
            }
        }

        [Fact]
        public void SelectingNothingOrTheCurrentSelectableAgainFiresNothing()
        {
            Assert.True(BootToSetupRoom());
            Selectable current = GameHarness.Current;
            int calls = 0;
            // One counter takes calls from both events.
            current.OnSelect += () => calls++;
            current.OnDeselect += s => calls++;

            // Selecting null and then the current selectable again must leave the selection
            // unchanged and fire neither event.
            Selection.Select(null, true);
            Selection.Select(current, true);

            Assert.Same(current, GameHarness.Current);
            Assert.Equal(0, calls);
        }

        /// <summary>A pad whose right stick is held full up.</summary>
        private sealed class TiltPad : InControl.InputDevice
        {
            /// <summary>
            /// Registers only the right stick's up and down controls.
            /// </summary>
            public TiltPad()
                : base("Tilt Pad")
            {
                AddControl(InControl.InputControlType.RightStickUp, "RightStick Up");
                AddControl(InControl.InputControlType.RightStickDown, "RightStick Down");
            }

            /// <summary>
            /// Each update sets the right stick to full up and commits, so it reads full up on
            /// every tick.
            /// </summary>
            public override void Update(ulong updateTick, float deltaTime)
            {
                UpdateRightStickWithValue(new Vector2(0f, 1f), updateTick, deltaTime);
                Commit(updateTick, deltaTime);
            }
        }

        /// <summary>
        /// Presses button 0 on all given joysticks in one step, so they land on the same frame,
        /// then releases them and runs two more steps before the caller checks.
        /// </summary>
        private static void PressJoystickButtons(params int[] joysticks)
        {
            foreach (int joystick in joysticks)
            {
                InputState.SetButton("joystick " + joystick + " button 0", true);
            }
            Engine.Step();
            foreach (int joystick in joysticks)
            {
                InputState.SetButton("joystick " + joystick + " button 0", false);
            }
            Engine.Run(2);
        }

        /// <summary>
        /// A key down for one step, then released, with two more steps before the caller checks.
        /// </summary>
        private static void PressKey(KeyCode key)
        {
            InputState.SetKey(key, true);
            Engine.Step();
            InputState.SetKey(key, false);
            Engine.Run(2);
        }
    }
}
