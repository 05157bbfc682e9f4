// The developer tools run in their own scenes or from their context menus: demo recording, screenshots, controls mock-ups, lightmap preview, leak detector, ambient-light tuner, FPS counter, follow-camera test, test boot, bake scale; the tournament tester, the test scene bootstrap and the test components.
using System.IO;
using System.Linq;
using EngineStandIn;
using InControl;
using Player;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test resets shared state through GameHarness.NewWorld or a boot helper. It builds a
    /// small scene inside the LoadToolScene callback, drives it with Engine steps, HandPad taps and
    /// holds, or context-menu calls, and then checks components, ToolLog lines and files on disk.
    /// Several tests change process-wide state such as RenderSettings, Screen and the localization
    /// language, so each one sets or restores the values it relies on.
    /// </summary>
    public class ToolTests
    {
        [Fact]
        public void TheScreenshotCommandSavesAPictureOfTheAskedSizeInTheDataFolder()
        {
            // NewWorld returns the folder that this test treats as the data folder, so the
            // screenshot is searched for there.
            string dir = GameHarness.NewWorld();
            CaptureScreenshot capture = null;
            // The ToolLog is opened before the scene loads, so it also holds the lines the capture
            // writes while it is in scope.
            using (GameHarness.ToolLog log = new GameHarness.ToolLog())
            {
                GameHarness.LoadToolScene(() =>
                {
                    capture = Scenes.Make<Camera>("ScreenshotCamera").gameObject.AddComponent<CaptureScreenshot>();
                    capture.GetComponent<Camera>().fieldOfView = 40f;
                    capture.resWidth = 64;
                    capture.resHeight = 36;
                });

                // The context menu only asks for a capture: the folder holds no png until the next
                // Engine.Step, and the empty check before that step pins this one-frame delay.
                GameHarness.RunContextMenu(capture, "Capture Screenshot");
                Assert.Empty(Directory.GetFiles(dir, "*.png"));
                Engine.Step();

                // Single fails on zero or on several matches, so exactly one capture is written,
                // and its name carries the requested 64x36 size before a free suffix.
                string file = Directory.GetFiles(dir, "HighResScreenshot_64x36_*.png").Single();
                Assert.Equal(new Vector2(64, 36), GameHarness.PngSize(file));
                Assert.Contains(log.Lines, l => l.StartsWith("Attempting to save screenshot to " + file));
                // After capturing, the camera keeps its 40 degree field of view and has no target
                // texture left, so the capture does not leave the camera redirected.
                Assert.Equal(40f, capture.GetComponent<Camera>().fieldOfView);
                Assert.Null(capture.GetComponent<Camera>().targetTexture);
            }
        }

        [Fact]
        public void TheFpsCounterShowsTheFramesOfEachSecond()
        {
            GameHarness.NewWorld();
            TextMesh text = null;
            GameHarness.LoadToolScene(() =>
            {
                text = Scenes.Make<TextMesh>("Fps");
                text.gameObject.AddComponent<Fps>();
            });

            // After 30 frames the text is still empty, so the counter writes nothing before a
            // whole second has passed.
            Engine.Run(30);
            Assert.True(string.IsNullOrEmpty(text.text));
            // With 130 frames run in total, at least one full second has been counted, and the
            // text is expected to show that second's frame count, 60.
            Engine.Run(100);

            Assert.Equal("60", text.text);
        }

        [Fact]
        public void BakeScaleFoldsTheScaleIntoTheMeshesAndTheBoxOfAnObjectAndItsChildren()
        {
            GameHarness.NewWorld();
            MeshFilter crate = null;
            MeshFilter lid = null;
            // One mesh is shared by the crate and the lid, and the last assertion expects it
            // unchanged, so the bake must scale copies and never the shared asset.
            Mesh shared = new Mesh { vertices = new[] { new Vector3(1f, 2f, 3f), new Vector3(-1f, 0f, 0.5f) } };
            GameHarness.LoadToolScene(() =>
            {
                crate = Scenes.Make<MeshFilter>("Crate");
                crate.transform.localScale = new Vector3(2f, 2f, 2f);
                crate.sharedMesh = shared;
                BoxCollider box = crate.gameObject.AddComponent<BoxCollider>();
                box.center = new Vector3(0f, 0.5f, 0f);
                lid = Scenes.Make<MeshFilter>("Lid", crate.gameObject);
                lid.transform.localPosition = new Vector3(0f, 1f, 0f);
                lid.sharedMesh = shared;
                // The assertions run right after loading with no Engine step, so the bake is
                // expected to have happened while the scene loaded.
                crate.gameObject.AddComponent<BakeScale>().IncludeChildren = true;
            });

            Assert.Equal(Vector3.one, crate.transform.localScale);
            // Worked example: with a scale of 2, vertex (1, 2, 3) becomes (2, 4, 6) and (-1, 0,
            // 0.5) becomes (-2, 0, 1).
            Assert.Equal(new[] { new Vector3(2f, 4f, 6f), new Vector3(-2f, 0f, 1f) }, crate.sharedMesh.vertices);
            // The box starts at the default unit size, so after folding in a scale of 2 its size
            // is (2, 2, 2) and its center (0, 0.5, 0) becomes (0, 1, 0).
            Assert.Equal(new Vector3(2f, 2f, 2f), crate.GetComponent<BoxCollider>().size);
            Assert.Equal(new Vector3(0f, 1f, 0f), crate.GetComponent<BoxCollider>().center);
            Assert.Equal(Vector3.one, lid.transform.localScale);
            // Before the bake, the lid's local (0, 1, 0) under a parent scaled by 2 sits at world
            // (0, 2, 0). Because the parent's scale is now one and the lid stays at (0, 2, 0), its
            // local position must have been scaled as well.
            Assert.Equal(new Vector3(0f, 2f, 0f), lid.transform.position);
            // IncludeChildren makes the lid's mesh take the parent's scale of 2 too, even though
            // the lid's own scale was already one.
            Assert.Equal(new[] { new Vector3(2f, 4f, 6f), new Vector3(-2f, 0f, 1f) }, lid.sharedMesh.vertices);
            Assert.Equal(new[] { new Vector3(1f, 2f, 3f), new Vector3(-1f, 0f, 0.5f) }, shared.vertices);
        }

        [Fact]
        public void BakeScaleTellsOfTheCollidersItCannotScale()
        {
            GameHarness.NewWorld();
            BakeScale bake = null;
            using (GameHarness.ToolLog log = new GameHarness.ToolLog())
            {
                GameHarness.LoadToolScene(() =>
                {
                    bake = Scenes.Make<BakeScale>("Post");
                    // A non-uniform scale of (1, 3, 1) triggers the box error, and the mesh,
                    // capsule and sphere colliders each trigger their own error.
                    bake.transform.localScale = new Vector3(1f, 3f, 1f);
                    bake.gameObject.AddComponent<BoxCollider>();
                    bake.gameObject.AddComponent<MeshCollider>();
                    bake.gameObject.AddComponent<CapsuleCollider>();
                    bake.gameObject.AddComponent<SphereCollider>();
                });

                // The box ends at (1, 3, 1), which is the unit default times the scale, even
                // though an error is logged for it.
                Assert.Equal(new Vector3(1f, 3f, 1f), bake.GetComponent<BoxCollider>().size);
                Assert.Contains(log.Errors, l => l.StartsWith("Trying to apply a non-uniform scale of (1, 3, 1) on Post, but it has a BoxCollider."));
                Assert.Contains(log.Errors, l => l.StartsWith("Trying to bake scale on Post, but it has a MeshCollider."));
                Assert.Contains(log.Errors, l => l.StartsWith("Trying to bake scale on Post, but it has a CapsuleCollider."));
                Assert.Contains(log.Errors, l => l.StartsWith("Trying to bake scale on Post, but it has a SphereCollider."));
                // Exactly four errors are expected after loading, one for each collider.
                Assert.Equal(4, log.Errors.Count);

                GameHarness.RunContextMenu(bake, "Perform Bake");
                Assert.Equal(new Vector3(1f, 3f, 1f), bake.GetComponent<BoxCollider>().size);
                // Running Perform Bake again adds three errors, not four, and leaves the box size
                // where it was.
                Assert.Equal(7, log.Errors.Count);
            }
        }

        [Fact]
        public void TheFollowCameraTestSwingsItsObjectAndPutsTheCubeInFrontOfTheView()
        {
            GameHarness.NewWorld();
            FollowCameraTest test = null;
            GameHarness.LoadToolScene(() =>
            {
                test = Scenes.Make<FollowCameraTest>("Swing");
                // Speed and Distance drive the swing: the object is expected to move Distance,
                // here 1, to each side along local x.
                test.UpdateType = FollowCameraTest.UpdateEnum.LateUpdate;
                test.Speed = 6f;
                test.Distance = 1f;
                test.Cube = Scenes.Make<MeshRenderer>("Cube").gameObject;
                test.Cube.GetComponent<MeshRenderer>().sharedMaterial = Scenes.Blank();
                test.TransformToFollow = new GameObject("Head").transform;
                test.TransformToFollow.rotation = Quaternion.Euler(0f, 90f, 0f);
            });

            // Both bounds start at zero, so over the loop they record the furthest swing on each
            // side of the origin.
            float min = 0f;
            float max = 0f;
            for (int i = 0; i < 120; i++)
            {
                Engine.Step();
                min = Mathf.Min(min, test.transform.localPosition.x);
                max = Mathf.Max(max, test.transform.localPosition.x);
            }

            // The swing must reach at least Distance on each side and may overshoot by no more
            // than 0.11.
            Assert.InRange(max, 1f, 1.11f);
            Assert.InRange(min, -1.11f, -1f);
            // The head is turned 90 degrees about y, so its forward is +x, and the cube is
            // expected five units along that view at (5, 0, 0).
            Assert.True(Vector3.Distance(new Vector3(5f, 0f, 0f), test.Cube.transform.position) < 0.001f);
            // The cube's material is expected to be turned red by the test component.
            Assert.Equal(Color.red, test.Cube.GetComponent<MeshRenderer>().material.color);
        }

        [Fact]
        public void TheAmbientLightTunerScalesTheAmbientLightWhileTheBumpersAreHeld()
        {
            GameHarness.NewWorld();
            TextMeshPro text = null;
            GameHarness.LoadToolScene(() =>
            {
                text = Scenes.Make<TextMeshPro>("AmbientText");
                text.gameObject.AddComponent<AmbientLightTest>();
            });
            // The ambient color is set after the load, so the tuner starts from (0.5, 0.4, 0.2).
            RenderSettings.ambientLight = new Color(0.5f, 0.4f, 0.2f, 1f);

            using (GameHarness.HandPad pad = new GameHarness.HandPad())
            {
                // One Action4 tap and a step come before any bumper is held, and the scaling that
                // follows depends on that state.
                pad.Tap(InputControlType.Action4);
                Engine.Step();
                pad.Hold(InputControlType.RightBumper, true);
                // The right bumper is held for 20 frames and then the left trigger for 10. The net
                // effect is expected to be a factor of 1.1: red 0.5 becomes 0.55 and green 0.4
                // becomes 0.44.
                Engine.Run(20);
                pad.Hold(InputControlType.RightBumper, false);
                pad.Hold(InputControlType.LeftTrigger, true);
                Engine.Run(10);
                pad.Hold(InputControlType.LeftTrigger, false);
                Engine.Step();
            }

            Assert.Equal(0.55f, RenderSettings.ambientLight.r, 3);
            Assert.Equal(0.44f, RenderSettings.ambientLight.g, 3);
            // The label shows the Color32 form of the final color, so the text follows every
            // change.
            Assert.Equal(((Color32)RenderSettings.ambientLight).ToString(), text.text);
        }

        [Fact]
        public void TheLeakDetectorListsTheLoadedObjectsAndRunsTheCollectorsFromThePad()
        {
            GameHarness.NewWorld();
            using (GameHarness.ToolLog log = new GameHarness.ToolLog())
            {
                DetectLeaks leaks = null;
                GameHarness.LoadToolScene(() =>
                {
                    leaks = Scenes.Make<DetectLeaks>("DetectLeaks");
                    // The object whose name equals NameToLookFor gets its own "is loaded!" line,
                    // separate from the per-prefix listing.
                    leaks.NameToLookFor = "Gameplay-Bomb";
                    new GameObject("Gameplay-Bomb");
                    new GameObject("Setup-Binder");
                });

                // The listing labels objects by name prefix: a Gameplay- name logs as GAMEPLAY and
                // a Setup- name as SETUP. One further line joins all names with newlines,
                // including the detector's own object.
                GameHarness.RunContextMenu(leaks, "List Loaded GameObjects");
                using (GameHarness.HandPad pad = new GameHarness.HandPad())
                {
                    // The Action3 and right trigger taps, each followed by a step, are expected to
                    // produce the two collector log lines checked below.
                    pad.Tap(InputControlType.Action3);
                    Engine.Step();
                    pad.Tap(InputControlType.RightTrigger);
                    Engine.Step();
                }

                Assert.Contains("Object Gameplay-Bomb is loaded!", log.Lines);
                Assert.Contains("GAMEPLAY object Gameplay-Bomb is loaded.", log.Lines);
                Assert.Contains("SETUP object Setup-Binder is loaded.", log.Lines);
                Assert.Contains(log.Lines, l => l.Split('\n').Contains("DetectLeaks") && l.Split('\n').Contains("Setup-Binder"));
                Assert.Contains("Calling Resources.UnloadUnusedAssets()", log.Lines);
                Assert.Contains("Calling System.GC.Collect()", log.Lines);
            }
        }

        [Fact]
        public void TheLightmapTestSceneSpawnsItsRoomAndThePreviewCyclesLightingAndShaders()
        {
            GameHarness.NewWorld();
            LightmapPreview preview = null;
            Renderer wall = null;
            GameHarness.LoadToolScene(() =>
            {
                LightmapTestManager manager = Scenes.Make<LightmapTestManager>("LightmapTestManager");
                // The room prefab is built as an asset with three ambient colors, white, red and
                // blue, and the manager is expected to spawn exactly one instance of it.
                manager.GameplayRoomPrefab = Engine.BuildAsset(() => GameHarness.LightmapRoomWithAmbients(Color.white, Color.red, Color.blue).gameObject).GetComponent<LightmapRoom>();
                preview = Scenes.Make<LightmapPreview>("LightmapPreview");
                preview.NormalShader = Shader.Find("KT/Normal");
                preview.PreviewShader = Shader.Find("KT/Preview");
                preview.NoLightmapShader = Shader.Find("KT/NoLightmap");
                preview.EmergencyLight = Scenes.Make<Assets.Scripts.Props.EmergencyLight>("EmergencyLight");
                preview.EmergencyLight.RealtimeLights = new[] { Scenes.Make<Light>("Light", preview.EmergencyLight.gameObject) };
                preview.EmergencyLight.RealtimeLightTint = Color.red;
                wall = Scenes.Make<MeshRenderer>("Wall");
                wall.sharedMaterial = new Material(preview.NormalShader);
            });
            LightmapRoom room = Object.FindObjectsOfType<LightmapRoom>().Single();
            // Just after load, the first lighting config's ambient color, white, is already
            // applied.
            Assert.Equal(Color.white, RenderSettings.ambientLight);

            using (GameHarness.HandPad pad = new GameHarness.HandPad())
            {
                // A right bumper tap moves the room to config "1" and applies its red ambient
                // color.
                pad.Tap(InputControlType.RightBumper);
                Engine.Step();
                Assert.Equal("1", room.CurrentLightingConfig.Name);
                Assert.Equal(Color.red, RenderSettings.ambientLight);
                pad.Tap(InputControlType.LeftTrigger);
                Engine.Step();
                // After the left trigger tap and then the left bumper tap, the room is on config
                // "2" with blue ambient light.
                pad.Tap(InputControlType.LeftBumper);
                Engine.Step();
                Assert.Equal("2", room.CurrentLightingConfig.Name);
                Assert.Equal(Color.blue, RenderSettings.ambientLight);
            }

            // Swap Shaders cycles the wall's material shader from normal to preview, and a second
            // call moves it to no-lightmap.
            GameHarness.RunContextMenu(preview, "Swap Shaders");
            Assert.Equal(preview.PreviewShader, wall.sharedMaterial.shader);
            GameHarness.RunContextMenu(preview, "Swap Shaders");
            Assert.Equal(preview.NoLightmapShader, wall.sharedMaterial.shader);

            // Toggling the emergency state takes one step before the realtime light shows
            // RealtimeLightTint, red.
            GameHarness.RunContextMenu(preview, "Toggle Emergency");
            Engine.Step();
            Assert.Equal(Color.red, preview.EmergencyLight.RealtimeLights[0].color);
        }

        [Fact]
        public void ADemoRecordsTheHeadOverTheProjectsRoundAndPlaysItBackOnTheFixedCamera()
        {
            // The project lives only in memory: seed 77, one target pairing HMD data with the
            // object FixedCam, and an empty data array. Recording is refused when data is already
            // present.
            DemoProject project = ScriptableObject.CreateInstance<DemoProject>();
            project.Seed = 77;
            project.Targets = new[] { new DemoProject.Target { DataType = Assets.Scripts.DemoRecorder.DemoRecorderData.DataTypeEnum.HMD, ObjectName = "FixedCam" } };
            project.Data = new Assets.Scripts.DemoRecorder.DemoRecorderData[0];
            Assets.Scripts.DemoRecorder.DemoRecorderData recorded;
            using (GameHarness.ToolLog log = new GameHarness.ToolLog())
            {
                // Loading the demo scene is expected to pass the mission name and the project's
                // seed through to the gameplay state and the bomb.
                GameHarness.LoadDemoScene(project, "firsttime", DemoRecorderManager.DemoStateEnum.Recording);
                Assert.Equal("firsttime", GameplayState.MissionToLoad);
                Assert.Equal(77, SceneManager.Instance.GameplayState.Bomb.Seed);
                Transform head = GameObject.Find("FixedCam").transform;
                // Each of the 30 steps moves the head 0.01 along x and sets its yaw to i degrees,
                // giving the recorder a path that changes every frame.
                for (int i = 0; i < 30; i++)
                {
                    head.position += new Vector3(0.01f, 0f, 0f);
                    head.rotation = Quaternion.Euler(0f, i, 0f);
                    Engine.Step();
                }
                recorded = head.GetComponent<DemoRecorder>().Data;
                Assert.Contains("Entering state Recording", log.Lines);
                Assert.Contains("Changing state to Recording", log.Lines);
                // At least one tick per step is expected, and the last tick must match the head's
                // final position.
                Assert.True(recorded.Ticks.Count >= 30);
                Assert.Equal(head.position, recorded.Ticks[recorded.Ticks.Count - 1].Position);
                Assert.Empty(log.Errors);
            }

            // Playback uses the freshly recorded data as the project's only entry.
            project.Data = new[] { recorded };
            DemoRecorderManager player = GameHarness.LoadDemoScene(project, "firsttime", DemoRecorderManager.DemoStateEnum.Playback);
            Transform fixedCam = GameObject.Find("FixedCam").transform;
            // During playback FixedCam gets a DemoCamera child and no AudioListener.
            Assert.NotNull(fixedCam.Find("DemoCamera"));
            Assert.Null(fixedCam.GetComponent<AudioListener>());
            Engine.Step();
            // Ticks are indexed from InitialTick: with InitialTick 5 and CurrentTick 7, the camera
            // must sit at Ticks[2].
            Assert.Equal(recorded.Ticks[player.CurrentTick - recorded.InitialTick].Position, fixedCam.position);
            // RunUntil gives up after 2000 steps and then returns false, which fails the test
            // instead of hanging.
            Assert.True(Engine.RunUntil(() => player.CurrentTick == recorded.Ticks.Count - 1, 2000));
            // One more step applies the last tick, after which both position and rotation match
            // it.
            Engine.Step();
            Assert.Equal(recorded.Ticks[recorded.Ticks.Count - 1].Position, fixedCam.position);
            Assert.Equal(recorded.Ticks[recorded.Ticks.Count - 1].Rotation, fixedCam.rotation);
        }

        /// <summary>
        /// The three cases cover a missing project, recording into a project that already holds
        /// data, and playback from a project whose data list has no HMD entry for FixedCam. Each
        /// case must log its error and neither record nor play.
        /// </summary>
        [Theory]
        [InlineData(false, DemoRecorderManager.DemoStateEnum.None, false, "No DemoProject set! Use the DemoEditorWindow to create one.")]
        [InlineData(true, DemoRecorderManager.DemoStateEnum.Recording, true, "Project contains recorded data! Clear this before attempting to record new data.")]
        [InlineData(true, DemoRecorderManager.DemoStateEnum.Playback, false, "Found object with name FixedCam but could not find RecorderData with matching DataType (HMD)!")]
        public void ADemoWithoutAProjectOrWithTheWrongDataNeitherRecordsNorPlays(bool hasProject, DemoRecorderManager.DemoStateEnum state, bool hasData, string error)
        {
            DemoProject project = null;
            if (hasProject)
            {
                project = ScriptableObject.CreateInstance<DemoProject>();
                project.Targets = new[] { new DemoProject.Target { DataType = Assets.Scripts.DemoRecorder.DemoRecorderData.DataTypeEnum.HMD, ObjectName = "FixedCam" } };
                // When data is wanted, a single fresh DemoRecorderData instance with default
                // fields is enough to block recording.
                project.Data = hasData ? new[] { ScriptableObject.CreateInstance<Assets.Scripts.DemoRecorder.DemoRecorderData>() } : new Assets.Scripts.DemoRecorder.DemoRecorderData[0];
            }
            using (GameHarness.ToolLog log = new GameHarness.ToolLog())
            {
                GameHarness.LoadDemoScene(project, "firsttime", state);
                // Ten steps give the scene time to report its error before the checks run.
                Engine.Run(10);

                Assert.Contains(log.Errors, l => l.Contains(error));
                GameObject fixedCam = GameObject.Find("FixedCam");
                Assert.Null(fixedCam.GetComponent<DemoRecorder>());
                // Either no playback controller was added or it stayed in the Stopped state.
                Assert.True(fixedCam.GetComponent<DemoPlaybackController>() == null || fixedCam.GetComponent<DemoPlaybackController>().State == DemoPlaybackController.PlaybackStateEnum.Stopped);
            }
        }

        [Fact]
        public void TheControlsMockupsShowThePosterAndTheDossierOfEachPlatform()
        {
            // BootToMainScene returns true once the main scene is reached, here with the unlock
            // steps recorded as done.
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            using (GameHarness.ToolLog log = new GameHarness.ToolLog())
            {
                ControlsPosterMockup posterMockup = GameHarness.AddControlsMockups();
                DossierControlsMockup dossierMockup = Object.FindObjectOfType<DossierControlsMockup>();
                ControlsPoster poster = Object.FindObjectOfType<ControlsPoster>();
                Transform dossier = Object.FindObjectOfType<MainMenu>().transform;
                // Before any mock-up is chosen, the poster shows its manual text and the dossier
                // hides UseNonVRMode.
                Assert.True(poster.ManualText.gameObject.activeSelf);
                Assert.False(dossier.Find("UseNonVRMode").gameObject.activeSelf);

                // Both mock-ups are switched together. For Oculus Touch the poster loads the Touch
                // material and the dossier shows UseNonVRMode instead of UseVRMode.
                posterMockup.ChangeControlsMockType(ControlsMockEnum.PCOculusTouch);
                dossierMockup.ChangeControlsMockType(ControlsMockEnum.PCOculusTouch);
                Assert.Contains("Mocking up Controls Poster: PCOculusTouch", log.Lines);
                Assert.Contains("Switch to material: PC/Materials/ControlsPosterTouch", log.Lines);
                Assert.Contains("Mocking up Dossier Controls: PCOculusTouch", log.Lines);
                Assert.True(poster.ManualText.gameObject.activeSelf);
                Assert.True(dossier.Find("UseNonVRMode").gameObject.activeSelf);
                Assert.False(dossier.Find("UseVRMode").gameObject.activeSelf);
                Assert.False(dossierMockup.DossierControlsPrefabs[ControlsMockEnum.PCMouse].activeSelf);

                // For the PS4 gamepad only that poster prefab is active, ManualTextNoURL replaces
                // ManualText, and the dossier flips back to UseVRMode.
                posterMockup.ChangeControlsMockType(ControlsMockEnum.PS4Gamepad);
                dossierMockup.ChangeControlsMockType(ControlsMockEnum.PS4Gamepad);
                Assert.Contains("Switch to material: PS4/Materials/ControlsPosterGamepad", log.Lines);
                Assert.True(posterMockup.ControlsPosterPrefabs[ControlsMockEnum.PS4Gamepad].activeSelf);
                Assert.False(posterMockup.ControlsPosterPrefabs[ControlsMockEnum.PCMouse].activeSelf);
                Assert.False(poster.ManualText.gameObject.activeSelf);
                Assert.True(poster.ManualTextNoURL.gameObject.activeSelf);
                Assert.False(dossier.Find("UseNonVRMode").gameObject.activeSelf);
                Assert.True(dossier.Find("UseVRMode").gameObject.activeSelf);
                Assert.True(dossierMockup.DossierControlsPrefabs[ControlsMockEnum.PS4Gamepad].activeSelf);
                Assert.False(dossierMockup.DossierControlsPrefabs[ControlsMockEnum.PCMouse].activeSelf);
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void TheManualWebsiteCaptureSavesEachPosterAndEachObjectInEveryLanguage()
        {
            Assert.True(GameHarness.BootToMainScene(() => GameHarness.RecordUnlockStepsDone(true)));
            // The current language is saved so the check at the end can confirm the capture
            // restores it after going through every language.
            string dir = Application.persistentDataPath;
            string language = I2.Loc.LocalizationManager.CurrentLanguageCode;
            GameHarness.AddControlsMockups();
            ControlsPosterScreenshotCapture posters = Scenes.Make<Camera>("PosterCamera").gameObject.AddComponent<ControlsPosterScreenshotCapture>();
            posters.Preview = Scenes.Make<MeshRenderer>("Preview").gameObject;
            posters.Preview.GetComponent<MeshRenderer>().sharedMaterial = Scenes.Blank();
            BulkMultiLanguageScreenCapture objects = Scenes.Make<Camera>("ObjectCamera").gameObject.AddComponent<BulkMultiLanguageScreenCapture>();
            // The object camera renders into a 320x200 target, and that sets the size of Wires.png
            // and Button.png.
            objects.GetComponent<Camera>().targetTexture = new RenderTexture(320, 200, 24);
            objects.ObjectsToCaptureParent = new GameObject("Objects");
            GameObject wires = Scenes.Child("Wires", objects.ObjectsToCaptureParent);
            GameObject button = Scenes.Child("Button", objects.ObjectsToCaptureParent);

            GameHarness.RunContextMenu(posters, "Capture BombManualDotCom Images");
            GameHarness.RunContextMenu(objects, "Capture BombManualDotCom Images");

            // The set of language folders under lang must equal exactly the codes the localization
            // manager reports, compared after sorting.
            string[] languages = I2.Loc.LocalizationManager.GetAllLanguagesCode(true, true).ToArray();
            Assert.NotEmpty(languages);
            Assert.Equal(languages.OrderBy(l => l), Directory.GetDirectories(Path.Combine(dir, "Screenshots/bombmanualdotcom/img/lang")).Select(Path.GetFileName).OrderBy(l => l));
            foreach (string code in languages)
            {
                string folder = Path.Combine(dir, "Screenshots/bombmanualdotcom/img/lang", code);
                // Each folder holds one poster per ControlsMockEnum value plus one image for each
                // of the two objects. Poster sizes differ by platform: 500x500, 480x700 and
                // 550x700.
                Assert.Equal(System.Enum.GetValues(typeof(ControlsMockEnum)).Length + 2, Directory.GetFiles(folder).Length);
                Assert.Equal(new Vector2(500, 500), GameHarness.PngSize(Path.Combine(folder, "Controls-PCMouse.png")));
                Assert.Equal(new Vector2(480, 700), GameHarness.PngSize(Path.Combine(folder, "Controls-PS4Gamepad.png")));
                Assert.Equal(new Vector2(550, 700), GameHarness.PngSize(Path.Combine(folder, "Controls-XboxOneGamepad.png")));
                Assert.Equal(new Vector2(320, 200), GameHarness.PngSize(Path.Combine(folder, "Wires.png")));
                Assert.Equal(new Vector2(320, 200), GameHarness.PngSize(Path.Combine(folder, "Button.png")));
            }
            Assert.Equal(language, I2.Loc.LocalizationManager.CurrentLanguageCode);
            // The preview keeps the name of the last size it was set to, 550x700.
            Assert.Equal("Preview-550x700", posters.Preview.name);
            // After the run, Wires stays active and Button inactive, which is the state the
            // capture leaves its objects in.
            Assert.True(wires.activeSelf);
            Assert.False(button.activeSelf);
        }

        [Fact]
        public void TheTestBootStartsTheServicesAndLoadsTheMainSceneForTheFirstMission()
        {
            GameHarness.NewWorld();
            using (GameHarness.ToolLog log = new GameHarness.ToolLog())
            {
                // BuildTestBootScene supplies the boot scene, which starts the services and then
                // loads the main scene.
                GameHarness.LoadToolScene(() => GameHarness.BuildTestBootScene());

                // The scene manager must exist and leave the Transitioning state within 1200
                // steps, otherwise RunUntil returns false.
                Assert.True(Engine.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.CurrentState != SceneManager.State.Transitioning, 1200));
                Assert.Equal("firsttime", GameplayState.MissionToLoad);
                Assert.Equal(Assets.Scripts.Input.ControlType.Mouse, KTInputManager.Instance.CurrentControlType);
                Assert.NotNull(MusicManager.Instance);
                // The boot logs the 1920x1080 request, platform start-up and the main scene load,
                // with no errors.
                Assert.Contains("Resolution requested: 1920x1080", log.Lines);
                Assert.Contains("Initializing platform...", log.Lines);
                Assert.Contains("Loading: mainScene", log.Lines);
                Assert.Contains(log.Lines, l => l.StartsWith("Finished loading: "));
                Assert.Empty(log.Errors);
            }
        }

        /// <summary>
        /// A 1000x1000 screen has a ratio of 1.0, below 1.25, and a 0x768 screen has a ratio of 0,
        /// which is invalid. Both cases fall back to 1024x768.
        /// </summary>
        [Theory]
        [InlineData(1000, 1000, "Warning: Resolution ratio is < 1.25, using fallback resolution.")]
        [InlineData(0, 768, "Warning: Invalid resolution ratio 0x768, using fallback resolution.")]
        public void TheTestBootFallsBackTo1024By768FromANarrowOrEmptyScreen(int width, int height, string warning)
        {
            GameHarness.NewWorld();
            // The resolution is set before loading so the boot reads the narrow or empty screen.
            Screen.SetResolution(width, height, true);
            try
            {
                using (GameHarness.ToolLog log = new GameHarness.ToolLog())
                {
                    GameHarness.LoadToolScene(() => GameHarness.BuildTestBootScene());

                    Assert.Contains(warning, log.Lines);
                    Assert.Equal(1024, Screen.width);
                    Assert.Equal(768, Screen.height);
                }
            }
            finally
            {
                // Screen state is shared by all tests, so 1920x1080 is restored even when an
                // assertion fails.
                Screen.SetResolution(1920, 1080, true);
            }
        }

        [Fact]
        public void TheTestSceneBootstrapReadiesTheGameAndTheTestComponentsActOnTheirSceneAndInput()
        {
            GameHarness.NewWorld();
            TestFpsObjects fpsObjects = null;
            ModManagerErrorScreen screen = null;
            SkySphereTester skies = null;
            RotateSmoothTest spinner = null;
            DarkTonic.MasterAudio.PlaylistController music = null;
            using (GameHarness.ToolLog log = new GameHarness.ToolLog())
            {
                GameHarness.LoadToolScene(() =>
                {
                    Scenes.Make<TestSceneBootstrap>("TestSceneBootstrap");
                    Scenes.Make<TestLogger>("TestLogger");
                    fpsObjects = Scenes.Make<TestFpsObjects>("FpsObjects");
                    Object.Instantiate(Resources.Load<GameObject>("All/Prefabs/MasterAudioKtane"));
                    music = Scenes.Make<DarkTonic.MasterAudio.PlaylistController>("Music");
                    music.gameObject.AddComponent<TestMusicController>();
                    Scenes.Make<TestMenuScreen>("TestMenuScreen");
                    screen = Scenes.Make<ModManagerErrorScreen>("ErrorScreen");
                    screen.BackButton = Scenes.Make<Selectable>("Back", screen.gameObject);
                    skies = Scenes.Make<SkySphereTester>("SkySphereTester");
                    skies.SkySphere = new GameObject("SkySphere");
                    skies.SkySphereLite = new GameObject("SkySphereLite");
                    spinner = Scenes.Make<RotateSmoothTest>("Spinner");
                    Scenes.Make<TestRecenterPose>("TestRecenterPose");
                });
                using (GameHarness.HandPad pad = new GameHarness.HandPad())
                {
                    // For one step the right bumper, key A and mouse button 0 are all pressed.
                    // They are then released, and eight more steps run.
                    pad.Tap(InputControlType.RightBumper);
                    InputState.SetKey(KeyCode.A, true);
                    InputState.SetMouseButton(0, true);
                    Engine.Step();
                    InputState.SetKey(KeyCode.A, false);
                    InputState.SetMouseButton(0, false);
                    Engine.Run(8);
                }

                // The FPS objects are reparented under the player controller's camera rig at a
                // local height of -0.75.
                Assert.Equal(Assets.Scripts.Platform.AbstractPlatformUtil.Instance.PlayerController.CameraRig.transform, fpsObjects.transform.parent);
                Assert.Equal(new Vector3(0f, -0.75f, 0f), fpsObjects.transform.localPosition);
                Assert.Equal(Assets.Scripts.Input.ControlType.Mouse, KTInputManager.Instance.CurrentControlType);
                // The music controller switches to the GameRoomG playlist and logs a queued track,
                // and the tap logger logs the tap.
                Assert.Equal("GameRoomG", music.CurrentPlaylist.playlistName);
                Assert.Contains("Queue Track 2", log.Lines);
                Assert.Contains("Tap!", log.Lines);
                // The error screen hides itself, and the sky tester swaps the full sky sphere for
                // the lite one.
                Assert.False(screen.gameObject.activeSelf);
                Assert.False(skies.SkySphere.activeSelf);
                Assert.True(skies.SkySphereLite.activeSelf);
                // After nine steps the spinner's local yaw is expected at 20 degrees, within three
                // decimal places.
                Assert.Equal(20f, spinner.transform.localEulerAngles.y, 3);
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void TheTournamentTesterSetsStartsAndFakesTurnsOnTheSetupRoomsWhiteboard()
        {
            // BootToTournament returns a non-null result once the setup room is ready, here with
            // one mission and the single team Greens.
            Assert.NotNull(GameHarness.BootToTournament(new[] { "firsttime" }, new[] { "Greens" }, 1));
            TournamentWhiteboard board = Object.FindObjectOfType<TournamentWhiteboard>();
            TournamentTester tester = Scenes.Make<TournamentTester>("TournamentTester");
            // The tester carries its own settings, Cup with seed 3, one mission and the teams Reds
            // and Blues. Set Tournament applies these in place of the booted ones.
            tester.TournamentSettings = new Assets.Scripts.Tournaments.TournamentSettings { Name = "Cup", Seed = 3 };
            tester.TournamentSettings.MissionIDs.Add("firsttime");
            tester.TournamentSettings.TeamNames.AddRange(new[] { "Reds", "Blues" });
            // One step runs after the tester is created and before its context menus are called.
            Engine.Step();

            GameHarness.RunContextMenu(tester, "Set Tournament");
            GameHarness.RunContextMenu(tester, "Start Tournament");
            // After the start, the board names the first team, Reds, and a defused fake turn hands
            // the board to Blues.
            Assert.Equal("Reds", board.CurrentTeamText.text);
            GameHarness.RunContextMenu(tester, "Fake Turn (Defused)");
            Assert.Equal("Blues", board.CurrentTeamText.text);
            GameHarness.RunContextMenu(tester, "Fake Turn (Explode)");

            // With two teams and one mission, the exploding turn for Blues ends the tournament, so
            // the current team text is cleared and the standings list Reds first with one.
            Assets.Scripts.Tournaments.Tournament tournament = Assets.Scripts.Tournaments.TournamentManager.Instance.CurrentTournament;
            Assert.True(tournament.IsComplete);
            Assert.Equal(string.Empty, board.CurrentTeamText.text);
            Assert.StartsWith("Reds: 1", board.StandingsText.text);
        }
    }
}
