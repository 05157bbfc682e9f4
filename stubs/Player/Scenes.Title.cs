// The player's the title scene (titleScene) and the prefabs that the title and loading screens load.
using DarkTonic.MasterAudio;
using EngineStandIn;
using TMPro;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Title scene

        private static void RegisterTitle()
        {
            Engine.RegisterScene("titleScene", BuildTitleScene);
            Engine.RegisterPrefab("All/Prefabs/GlobalPrefabs", BuildGlobalPrefabs);
            Engine.RegisterPrefab("All/Prefabs/LoadingOverlay", BuildLoadingOverlay);
            Engine.RegisterPrefab("All/Prefabs/MasterAudioKtane", BuildMasterAudio);
            Engine.RegisterPrefab("All/Prefabs/MusicManager", BuildMusicManager);
            // Both control icons are bare empty objects named MouseIcon and GamepadIcon, with no
            // mesh, sprite or text, where the game's own icon prefabs show the device.
            Engine.RegisterPrefab("PC/Prefabs/ControlsIcons/Mouse", () => Child("MouseIcon", null));
            Engine.RegisterPrefab("PC/Prefabs/ControlsIcons/Gamepad", () => Child("GamepadIcon", null));
        }

        private static void BuildTitleScene()
        {
            LoadingManager loading = Make<LoadingManager>("LoadingManager");
            loading.OneTimeLoadPrefabs = new GameObject[]
            {
                Resources.Load<GameObject>("All/Prefabs/GlobalPrefabs"),
                Resources.Load<GameObject>("All/Prefabs/LoadingOverlay"),
                Resources.Load<GameObject>("All/Prefabs/MasterAudioKtane"),
                Resources.Load<GameObject>("All/Prefabs/MusicManager"),
                Engine.BuildAsset(() => Make<LocalizationManager>("LocalizationManager").gameObject),
                Engine.BuildAsset(() => Make<ModManager>("ModManager").gameObject),
            };

            loading.TitleScreen = Make<TitleScreen>("TitleScreen", loading.gameObject);
            GameObject title = loading.TitleScreen.gameObject;
            loading.LoadingText = Text("LoadingText", title);
            loading.ContinueText = Make<PulseChildOpacity>("ContinueText", title);
            Text("PressToContinue", loading.ContinueText.gameObject);
            loading.ManualVersion_RequiredText = Text("ManualVersionRequired", title);
            loading.ManualVersion_RequiredText.gameObject.AddComponent<I2.Loc.Localize>();
            loading.ManualVersion_NoRequiredText = Text("ManualVersionNotRequired", title);
            loading.ManualVersion_NoRequiredText.gameObject.AddComponent<I2.Loc.Localize>();
            loading.ManualWebsiteText = Text("ManualWebsite", title);
            loading.MenuObjects = Make<MenuAnimateInFadeChildren>("MenuObjects", title);
            Text("Title", loading.MenuObjects.gameObject);
            loading.VRCalloutOjbects = Make<MenuAnimateInFadeChildren>("VRCallout", title);
            Text("VRCalloutText", loading.VRCalloutOjbects.gameObject);

            loading.SkySphere = Make<MeshRenderer>("SkySphere", title).gameObject;
            loading.SkySphere.GetComponent<Renderer>().sharedMaterial = Blank();

            loading.TitleFollowCamera = Make<FollowCamera>("TitleFollowCamera", title);
            loading.TitleFollowCamera.FollowDistance = 1f;

            loading.ControlsIcons = Make<ControlsIcons>("ControlsIcons", title);
            loading.ControlsIcons.gameObject.AddComponent<MenuAnimateInFadeChildren>();
            loading.ControlsIcons.PathToMousePrefab = "Prefabs/ControlsIcons/Mouse";
            loading.ControlsIcons.PathToGamepadPrefab = "Prefabs/ControlsIcons/Gamepad";
        }

        private static TextMeshPro Text(string name, GameObject parent)
        {
            return Make<TextMeshPro>(name, parent);
        }

        #endregion

        #region Prefabs made once, at the first title

        private static GameObject BuildGlobalPrefabs()
        {
            GlobalPrefabs prefabs = Make<GlobalPrefabs>("GlobalPrefabs");
            MeshRenderer highlight = Make<MeshRenderer>("Highlight", prefabs.gameObject);
            highlight.sharedMaterial = Blank();
            highlight.gameObject.AddComponent<Animator>();
            prefabs.Highlight = highlight.gameObject;
            return prefabs.gameObject;
        }

        private static GameObject BuildLoadingOverlay()
        {
            LoadingOverlay overlay = Make<LoadingOverlay>("LoadingOverlay");
            overlay.NonVRSmallLoadingLabel = Make<LoadingOverlayLabel>("NonVRSmallLoadingLabel", overlay.gameObject);
            overlay.NonVRSmallLoadingLabel.ChildOpacity = Make<PulseChildOpacity>("Pulse", overlay.NonVRSmallLoadingLabel.gameObject);
            Text("Loading", overlay.NonVRSmallLoadingLabel.ChildOpacity.gameObject);
            return overlay.gameObject;
        }

        private static GameObject BuildMusicManager()
        {
            MusicManager music = Make<MusicManager>("MusicManager");
            music.MusicController = Make<MusicController>("MusicController", music.gameObject);
            music.GameplayMusicController = Make<GameplayMusicController>("GameplayMusicController", music.gameObject);
            return music.gameObject;
        }

        /// <summary>The names the game plays sounds by (its literals and the mod sound map's groups).</summary>
        public static readonly string[] SoundGroups =
        {
            "CorrectDigitalChime", "GameOver_Fanfare", "Stamp", "alarm_clock_beep", "alarm_clock_snooze", "bb-press-in",
            "bb-press-release", "briefcase_latch_close", "briefcase_latch_open", "capacitorpop", "dossieroptionpressed",
            "emergencyalarm", "light_buzz", "light_buzz_short", "menubuttonpressed", "needy_activated", "needy_warning",
            "pageturnbinder", "press-in", "press-release", "selectiontick", "snip", "strike", "switch", "titlemenupressed",
            "wiresequence", "Stinger",
        };

        /// <summary>The playlists that the music controllers change to, each with two songs (gameplay needs two at least).</summary>
        public static readonly string[] Playlists =
        {
            "Title", "Intro", "SetupRoom", "SetupRoomD", "SetupRoomE", "PostGameWin", "PostGameLose",
            "GameRoomA", "GameJam", "GameRoomC", "GameRoomD", "GameRoomE", "GameRoomF", "GameRoomG",
        };

        private static GameObject BuildMasterAudio()
        {
            MasterAudio audio = Make<MasterAudio>("MasterAudioKtane");
            audio.gameObject.AddComponent<DontDestroyOnLoad>();
            foreach (string sound in SoundGroups)
            {
                MasterAudioGroup group = Make<MasterAudioGroup>(sound, audio.gameObject);
                Make<SoundGroupVariation>(sound, group.gameObject);
            }
            foreach (string name in Playlists)
            {
                MasterAudio.Playlist playlist = new MasterAudio.Playlist();
                playlist.playlistName = name;
                // Songs carry a name only, Title1 and Title2 for the Title playlist, and no audio
                // clip is set on either.
                playlist.MusicSettings.Add(new MusicSetting { songName = name + "1" });
                playlist.MusicSettings.Add(new MusicSetting { songName = name + "2" });
                audio.musicPlaylists.Add(playlist);
            }
            return audio.gameObject;
        }

        #endregion
    }
}
