// The player's gameplay scenes (gameplayScene, gameplayLoadingScene), the facility room, the Prefabs object and the bomb generator's casing and timer.
using System.Collections.Generic;
using Assets.Scripts.DossierMenu;
using EngineStandIn;
using TMPro;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Gameplay scenes

        private static void RegisterGameplay()
        {
            Engine.RegisterScene("gameplayScene", BuildGameplayScene);
            Engine.RegisterScene("gameplayLoadingScene", BuildGameplayLoadingScene);
        }

        /// <summary>
        /// Builds the post-game stage prefab for the gameplay scene's SceneManager; set where the
        /// main scene's stages are built. Left unset, a round ends at its result with no post-game.
        /// </summary>
        public static System.Func<GameObject> PostGameStateBuilder;

        /// <summary>The gameplay scene: a SceneManager whose only stage is the gameplay round, and the prefabs.</summary>
        private static void BuildGameplayScene()
        {
            BuildPrefabs();
            SceneManager sceneManager = Make<SceneManager>("SceneManager");
            sceneManager.GameplayStatePrefab = Engine.BuildAsset(BuildGameplayState);
            if (PostGameStateBuilder != null)
            {
                sceneManager.PostGameStatePrefab = Engine.BuildAsset(PostGameStateBuilder);
            }
        }

        private static void BuildGameplayLoadingScene()
        {
            Make<GameplayLoadingManager>("GameplayLoadingManager");
            Make<Camera>("Camera").tag = "MainCamera";
        }

        /// <summary>The gameplay stage: the round and the pool of rooms it picks from.</summary>
        public static GameObject BuildGameplayState()
        {
            GameplayState state = Make<GameplayState>("GameplayState");
            state.GameplayRoomPool = new ObjectPool();
            state.GameplayRoomPool.Objects.Add(BuildGameplayRoom());
            return state.gameObject;
        }

        /// <summary>
        /// The facility room: a 3-wide selectable grid with the dossier, the bomb and the alarm
        /// clock; a ceiling light and an emergency light over the room's lighting set-ups.
        /// </summary>
        private static GameObject BuildGameplayRoom()
        {
            FacilityRoom room = Make<FacilityRoom>("FacilityRoom");
            Selectable selectable = room.gameObject.AddComponent<Selectable>();
            selectable.ChildRowLength = 3;
            selectable.Children = new Selectable[3];
            room.BombSpawnPosition = MakeRoomSpawnPoint("BombSpawn", room.gameObject, 1, 0);
            room.DossierSpawn = MakeRoomSpawnPoint("DossierSpawn", room.gameObject, 0, 0);
            room.AlarmClockSpawn = MakeRoomSpawnPoint("AlarmClockSpawn", room.gameObject, 2, 0);
            room.AlarmClockSpawnNonVR = Child("AlarmClockSpawnNonVR", room.gameObject).transform;
            room.PlayerSpawnPosition = Child("PlayerSpawn", room.gameObject).transform;
            room.DossierMenuPrefab = BuildGameplayDossier();
            room.AlarmClockPrefab = BuildGameplayAlarmClock();

            LightmapRoom lighting = Make<LightmapRoom>("Lighting", room.gameObject);
            lighting.LightingConfigs = new[]
            {
                MakeLightSetUp(FacilityRoom.LIGHTS_NORMAL_NAME, true),
                MakeLightSetUp(FacilityRoom.LIGHTS_OFF_NAME, false),
                MakeLightSetUp(FacilityRoom.LIGHTS_EMERGENCY_NAME, false),
                MakeLightSetUp(FacilityRoom.LIGHTS_BUZZ_NAME, true),
            };
            room.CeilingLight = Make<Assets.Scripts.Props.CeilingLight>("CeilingLight", room.gameObject);
            room.CeilingLight.LightmappingControl = lighting;
            room.CeilingLight.BuzzSoundPosition = room.CeilingLight.transform;
            Assets.Scripts.Props.EmergencyLight emergency = Make<Assets.Scripts.Props.EmergencyLight>("EmergencyLight", room.gameObject);
            emergency.LightmappingControl = lighting;
            emergency.RealtimeLights = new[] { Make<Light>("Light", emergency.gameObject) };
            emergency.RealtimeLightTint = Color.red;
            emergency.Renderers = new Renderer[] { MakeRenderedPart("Lamp", emergency.gameObject).GetComponent<Renderer>() };
            emergency.RendererTint = Color.red;
            return room.gameObject;
        }

        /// <summary>A lighting set-up with no baked maps: only whether the room's lights are on.</summary>
        private static Assets.Scripts.Lightmapping.LightConfiguration MakeLightSetUp(string name, bool roomLightsOn)
        {
            return new Assets.Scripts.Lightmapping.LightConfiguration
            {
                Name = name,
                RoomLightsOn = roomLightsOn,
                Lights = new Light[0],
                LightmapInactiveGameObjects = new GameObject[0],
                RealtimeInactiveGameObjects = new GameObject[0],
                LightMapTextures = new Texture2D[0],
                RendererInfoData = new Assets.Scripts.Lightmapping.RendererInfo[0],
            };
        }

        /// <summary>The alarm clock: a holdable with a snooze button, its time display and glow.</summary>
        private static GameObject BuildGameplayAlarmClock()
        {
            Assets.Scripts.Props.AlarmClock clock = Make<Assets.Scripts.Props.AlarmClock>("AlarmClock");
            clock.gameObject.AddComponent<Rigidbody>();
            clock.gameObject.AddComponent<FloatingHoldable>();
            clock.SnoozeButton = MakePartKeypadButton("Snooze", clock.gameObject, 0);
            Selectable selectable = clock.gameObject.AddComponent<Selectable>();
            selectable.ChildRowLength = 1;
            selectable.Children = new[] { clock.SnoozeButton.gameObject.AddComponent<Selectable>() };
            selectable.Children[0].Parent = selectable;
            clock.TimeText = MakePartText("Time", clock.gameObject);
            clock.TimeText.gameObject.AddComponent<MeshRenderer>();
            clock.Glow = Make<VertexColor>("Glow", clock.gameObject);
            clock.Glow.gameObject.AddComponent<MeshFilter>();
            clock.Glow.gameObject.AddComponent<MeshRenderer>();
            clock.LightGlowAnchor = Child("GlowAnchor", clock.gameObject).transform;
            return clock.gameObject;
        }

        private static HoldableSpawnPoint MakeRoomSpawnPoint(string name, GameObject parent, int x, int y)
        {
            HoldableSpawnPoint point = Make<HoldableSpawnPoint>(name, parent);
            point.HoldableTarget = Make<HoldableTarget>(name + "Target", parent);
            point.SelectableIndexX = x;
            point.SelectableIndexY = y;
            return point;
        }

        /// <summary>The gameplay dossier: a holdable folder with the gameplay menu page.</summary>
        private static MainMenu BuildGameplayDossier()
        {
            MainMenu menu = Make<MainMenu>("Dossier");
            menu.gameObject.AddComponent<Selectable>();
            menu.gameObject.AddComponent<Rigidbody>();
            menu.gameObject.AddComponent<FloatingHoldable>();
            menu.Cover = Child("Cover", menu.gameObject);
            menu.TitleText = Localized(Make<TypewrittenText>("Title", menu.gameObject));
            menu.FrontPageOccluder = Make<CrosshairOccluder>("FrontPageOccluder", menu.gameObject);
            menu.EntryAnchor = Child("EntryAnchor", menu.gameObject).transform;
            menu.MenuEntryPrefab = BuildDossierEntry("MenuEntry").gameObject;
            menu.MenuEntryPlusMinusPrefab = BuildDossierPlusMinusEntry("MenuEntryPlusMinus").gameObject;
            MenuEntryCurrentProfile profile = Make<MenuEntryCurrentProfile>("MenuEntryCurrentProfile");
            profile.EntryText = MakePartText("Text", profile.gameObject);
            profile.ChangeProfileEntry = BuildDossierEntry("ChangeProfile", profile.gameObject);
            profile.ProfileName = MakePartText("ProfileName", profile.gameObject);
            profile.ProfilePic = MakeRenderedPart("ProfilePic", profile.gameObject).GetComponent<MeshRenderer>();
            menu.MenuEntryCurrentProfilePrefab = profile.gameObject;
            menu.SetupMenuPagePrefab = Make<SetupMenuPage>("SetupMenuPage");
            menu.GameplayMenuPagePrefab = Make<GameplayMenuPage>("GameplayMenuPage");
            menu.OptionsMenuPagePrefab = Make<OptionsMenuPage>("OptionsMenuPage");
            menu.DemoMenuPagePrefab = Make<DemoMenuPage>("DemoMenuPage");
            CreditsMenuPage credits = Make<CreditsMenuPage>("CreditsMenuPage");
            credits.BackEntry = BuildDossierEntry("Back", credits.gameObject);
            credits.ToggleEntry = BuildDossierEntry("Toggle", credits.gameObject);
            credits.TextScroller = Make<TextScroller>("TextScroller", credits.gameObject);
            credits.CreditsText = MakePartText("Credits", credits.TextScroller.gameObject);
            credits.TextScroller.Text = credits.CreditsText;
            credits.LicenseText = MakePartText("License", credits.TextScroller.gameObject);
            menu.CreditsMenuPagePrefab = credits;
            SoundMenuPage sound = Make<SoundMenuPage>("SoundMenuPage");
            sound.MusicEntryLeft = BuildDossierEntry("MusicLeft", sound.gameObject);
            sound.MusicValue = MakePartText("MusicValue", sound.gameObject);
            sound.MusicEntryRight = BuildDossierEntry("MusicRight", sound.gameObject);
            sound.SfxEntryLeft = BuildDossierEntry("SfxLeft", sound.gameObject);
            sound.SfxValue = MakePartText("SfxValue", sound.gameObject);
            sound.SfxEntryRight = BuildDossierEntry("SfxRight", sound.gameObject);
            sound.BackEntryTransform = Child("Back", sound.gameObject).transform;
            menu.SoundMenuPagePrefab = sound;
            menu.GraphicsMenuPagePrefab = Make<GraphicsMenuPage>("GraphicsMenuPage");
            AccessibilityMenuPage accessibility = Make<AccessibilityMenuPage>("AccessibilityMenuPage");
            accessibility.BackEntryTransform = Child("Back", accessibility.gameObject).transform;
            for (int i = 0; i < accessibility.Vetos.Length; i++)
            {
                accessibility.Vetos[i] = BuildDossierPlusMinusEntry("Veto" + i, accessibility.gameObject);
            }
            menu.AccessibilityMenuPagePrefab = accessibility;
            return menu;
        }

        private static MenuEntry BuildDossierEntry(string name, GameObject parent = null)
        {
            MenuEntry entry = Make<MenuEntry>(name, parent);
            entry.gameObject.AddComponent<AudioSource>();
            entry.EntryText = Localized(MakePartText("Text", entry.gameObject));
            return entry;
        }

        private static MenuEntryPlusMinus BuildDossierPlusMinusEntry(string name, GameObject parent = null)
        {
            MenuEntryPlusMinus entry = Make<MenuEntryPlusMinus>(name, parent);
            entry.gameObject.AddComponent<AudioSource>();
            entry.EntryText = MakePartText("Text", entry.gameObject);
            entry.Label = Localized(MakePartText("Label", entry.gameObject));
            entry.Value = Localized(MakePartText("Value", entry.gameObject));
            entry.MinusEntry = BuildDossierEntry("Minus", entry.gameObject);
            entry.PlusEntry = BuildDossierEntry("Plus", entry.gameObject);
            return entry;
        }

        #endregion

        #region Prefabs

        /// <summary>
        /// The scene object holding the game's shared prefabs (Prefabs.Instance): status light,
        /// stage LEDs, fail bar, needy timer and the bomb generator.
        /// </summary>
        public static GameObject BuildPrefabs()
        {
            Prefabs prefabs = Make<Prefabs>("Prefabs");
            prefabs.StatusLightPrefab = (StatusLight)Engine.BuildAsset(BuildStatusLight).GetComponent<StatusLight>();
            prefabs.StageIndicatorLED_On = Engine.BuildAsset(() => new GameObject("StageLED_On"));
            prefabs.StageIndicatorLED_Off = Engine.BuildAsset(() => new GameObject("StageLED_Off"));
            prefabs.DeathBarPrefab = Engine.BuildAsset(BuildDeathBar).GetComponent<DeathBar>();
            prefabs.NeedyTimerPrefab = Engine.BuildAsset(BuildNeedyTimer).GetComponent<NeedyTimer>();
            prefabs.BombGenerator = Engine.BuildAsset(BuildBombGenerator).GetComponent<BombGenerator>();
            return prefabs.gameObject;
        }

        private static GameObject BuildStatusLight()
        {
            StatusLight light = Make<StatusLight>("StatusLight");
            light.InactiveLight = Child("Inactive", light.gameObject);
            light.PassLight = Child("Pass", light.gameObject);
            light.StrikeLight = Child("Strike", light.gameObject);
            return light.gameObject;
        }

        private static GameObject BuildDeathBar()
        {
            DeathBar bar = Make<DeathBar>("DeathBar");
            bar.Fill = Make<MeshRenderer>("Fill", bar.gameObject).transform;
            return bar.gameObject;
        }

        private static GameObject BuildNeedyTimer()
        {
            NeedyTimer timer = Make<NeedyTimer>("NeedyTimer");
            timer.Display = Make<SevenSegDisplay>("Display", timer.gameObject);
            timer.Display.Text = Make<TextMeshPro>("Text", timer.Display.gameObject);
            return timer.gameObject;
        }

        #endregion

        #region Bomb

        /// <summary>The bomb generator with the casing, timer, empty slot, modules and widgets.</summary>
        private static GameObject BuildBombGenerator()
        {
            BombGenerator generator = Make<BombGenerator>("BombGenerator");
            generator.BombPrefab = BuildBombCasing();
            generator.TimerPrefab = BuildBombTimer();
            generator.EmptyComponentPrefab = Make<BombComponent>("Empty");
            generator.EmptyComponentPrefab.ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.Empty;
            generator.EmptyComponentPrefab.IsSolvable = false;
            AddPartSelectable(generator.EmptyComponentPrefab.gameObject);
            generator.ComponentPrefabs = BuildModules();
            generator.WidgetGenerator = BuildWidgetGenerator(generator.gameObject);
            return generator.gameObject;
        }

        /// <summary>
        /// The casing: two faces of six slots (3 by 2), each with a backing; widget areas on the
        /// four sides.
        /// </summary>
        private static GameObject BuildBombCasing()
        {
            Bomb bomb = Make<Bomb>("Bomb");
            Selectable bombSelectable = AddPartSelectable(bomb.gameObject);
            bombSelectable.ChildRowLength = 2;
            bombSelectable.Children = new Selectable[2];
            bomb.gameObject.AddComponent<Rigidbody>();
            FloatingHoldable holdable = bomb.gameObject.AddComponent<FloatingHoldable>();
            holdable.Faces = new Assets.Scripts.Input.FaceSelectable[2];
            bomb.Faces = new List<BombFace>();
            for (int f = 0; f < 2; f++)
            {
                BombFace face = Make<BombFace>(f == 0 ? "FrontFace" : "RearFace", bomb.gameObject);
                Selectable faceSelectable = AddPartSelectable(face.gameObject);
                faceSelectable.Parent = bombSelectable;
                faceSelectable.IsPassThrough = true;
                holdable.Faces[f] = new Assets.Scripts.Input.FaceSelectable { Face = f == 0 ? Assets.Scripts.Input.FaceEnum.Front : Assets.Scripts.Input.FaceEnum.Rear, Selectable = faceSelectable };
                faceSelectable.ChildRowLength = 3;
                faceSelectable.Children = new Selectable[6];
                bombSelectable.Children[f] = faceSelectable;
                face.Anchors = new List<Transform>();
                face.TimerAnchors = new List<Transform>();
                face.Backings = new List<BombComponentBacking>();
                for (int i = 0; i < 6; i++)
                {
                    Transform anchor = Child("Anchor" + i, face.gameObject).transform;
                    anchor.localPosition = new Vector3(0.2f * (i % 3 - 1), 0f, 0.2f * (i / 3));
                    face.Anchors.Add(anchor);
                    BombComponentBacking backing = Make<BombComponentBacking>("Backing" + i, face.gameObject);
                    backing.BackingNormal = Child("Normal", backing.gameObject);
                    backing.BackingDeep = Child("Deep", backing.gameObject);
                    face.Backings.Add(backing);
                }
                bomb.Faces.Add(face);
            }
            bombSelectable.Init();
            bomb.WidgetAreas = new List<GameObject>();
            for (int i = 0; i < 4; i++)
            {
                GameObject area = Child("WidgetArea" + i, bomb.gameObject);
                area.transform.localScale = new Vector3(0.24f, 1f, 0.12f);
                bomb.WidgetAreas.Add(area);
            }
            return bomb.gameObject;
        }

        private static TimerComponent BuildBombTimer()
        {
            TimerComponent timer = Make<TimerComponent>("TimerComponent");
            timer.ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.Timer;
            timer.IsSolvable = false;
            AddPartSelectable(timer.gameObject);
            timer.text = Make<TextMeshPro>("TimerText", timer.gameObject);
            timer.LightGlow = Make<MeshRenderer>("LightGlow", timer.gameObject);
            StrikeIndicator strikes = Make<StrikeIndicator>("StrikeIndicator", timer.gameObject);
            strikes.WithStrikesMesh = Child("WithStrikes", strikes.gameObject);
            strikes.WithoutStrikesMesh = Child("WithoutStrikes", strikes.gameObject);
            strikes.InactiveStrikeIndicators = new GameObject[2];
            strikes.ActiveStrikeIndicators = new VertexColor[2];
            for (int i = 0; i < 2; i++)
            {
                strikes.InactiveStrikeIndicators[i] = Make<MeshRenderer>("Inactive" + i, strikes.gameObject).gameObject;
                strikes.ActiveStrikeIndicators[i] = Make<VertexColor>("Active" + i, strikes.gameObject);
                strikes.ActiveStrikeIndicators[i].gameObject.AddComponent<MeshFilter>();
                strikes.ActiveStrikeIndicators[i].gameObject.AddComponent<MeshRenderer>();
            }
            timer.StrikeIndicator = strikes;
            return timer;
        }

        #endregion

        #region Parts

        private static Selectable AddPartSelectable(GameObject go)
        {
            return go.AddComponent<Selectable>();
        }

        /// <summary>
        /// Makes the module's selectable the parent of the given parts, laid out in a grid of the
        /// row length, and adds the status light.
        /// </summary>
        private static Selectable SetModuleSelectableGrid(BombComponent module, int rowLength, params Component[] parts)
        {
            Selectable selectable = module.GetComponent<Selectable>() ?? AddPartSelectable(module.gameObject);
            selectable.ChildRowLength = rowLength;
            selectable.Children = new Selectable[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i] == null)
                {
                    continue;
                }
                Selectable child = parts[i].GetComponent<Selectable>() ?? AddPartSelectable(parts[i].gameObject);
                child.Parent = selectable;
                selectable.Children[i] = child;
            }
            selectable.Init();
            return selectable;
        }

        private static void AddModuleStatusLight(BombComponent module)
        {
            Make<StatusLightParent>("StatusLight", module.gameObject);
        }

        private static TextMeshPro MakePartText(string name, GameObject parent)
        {
            return Make<TextMeshPro>(name, parent);
        }

        private static KeypadButton MakePartKeypadButton(string name, GameObject parent, int index)
        {
            KeypadButton button = Make<KeypadButton>(name, parent);
            button.ButtonIndex = index;
            button.Text = MakePartText("Text", button.gameObject);
            button.LEDCorrect = Child("LEDCorrect", button.gameObject);
            button.LEDWrong = Child("LEDWrong", button.gameObject);
            return button;
        }

        /// <summary>The big button: its localized label (hidden when the lights change) and its five coloured tops.</summary>
        private static PressableButton MakePartPressableButton(GameObject parent)
        {
            PressableButton button = Make<PressableButton>("Button", parent);
            button.text = Localized(MakePartText("Label", button.gameObject));
            button.text.gameObject.AddComponent<HideOnLightsChange>();
            button.Button_Top_Red = Child("TopRed", button.gameObject);
            button.Button_Top_Green = Child("TopGreen", button.gameObject);
            button.Button_Top_White = Child("TopWhite", button.gameObject);
            button.Button_Top_Blue = Child("TopBlue", button.gameObject);
            button.Button_Top_Yellow = Child("TopYellow", button.gameObject);
            return button;
        }

        #endregion
    }
}
