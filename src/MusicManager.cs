/*
 * Keeps one music hub alive across scene loads: it holds the built-in and folder-loaded gameplay
 * playlist settings and the setup playlist names, and routes play, stop, fade and volume calls to
 * the gameplay controller or the general controller, stopping the other one first. It also mutes
 * music while the platform reports its own background music and restores the saved level when that
 * stops. Gameplay music is chosen either at random or by stepping with NextGameplaySong and
 * PreviousGameplaySong.
 */
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using static GameplayMusicController;

public class MusicManager :MonoBehaviour
{
    /// <summary>
    /// Relative to the process working directory, to which LoadGameplayMusic and LoadSetupMusic
    /// combine them.
    /// </summary>
    protected static string SETUP_PATH = "mods/music/setup";
    protected static string GAMEPLAY_PATH = "mods/music/gameplay";
    /// <summary>
    /// Set in Awake; if more than one instance wakes, the last one wins.
    /// </summary>
    public static MusicManager Instance;

    public MusicController MusicController;
    public GameplayMusicController GameplayMusicController;

    public List<GameplayPlaylistSettings> GameplaySettingsList;
    List<string> setupPlaylists;
    System.Random rand;

    /// <summary>
    /// Index into GameplaySettingsList; Next and Previous keep it in range by stopping at the ends
    /// rather than wrapping.
    /// </summary>
    protected int currentGameplaySong = 0;
    protected bool backgroundMusicPlaying;

    void Awake()
    {
        Instance = this;
        GameplaySettingsList = new List<GameplayPlaylistSettings>();
        setupPlaylists = new List<string>();
        DontDestroyOnLoad(this.gameObject);
        AddGameplayTracks();
        AddSetupTracks();
        rand = new System.Random();
    }

    void Update()
    {
        // Acts only when the platform state changes, so volume is set once per switch rather than
        // every frame.
        if (PlayerSettingsManager.Instance.Initialized && AbstractPlatformUtil.Instance.IsPlatformMusicPlaying() != backgroundMusicPlaying)
        {
            backgroundMusicPlaying = AbstractPlatformUtil.Instance.IsPlatformMusicPlaying();
            if (backgroundMusicPlaying)
            {
                SetVolume(0, true);
            } else if(PlayerSettingsManager.Instance.Initialized && !backgroundMusicPlaying)
            {
                // MusicVolume is a 0 to 100 setting; 75 becomes 0.75.
                SetVolume(PlayerSettingsManager.Instance.PlayerSettings.MusicVolume / 100.0f, true);
            }
                
        }
    }

    void AddGameplayTracks()
    {
        // GameJam passes a null stinger, which GameplayMusicController treats as no stinger.
        GameplaySettingsList.Add(new GameplayPlaylistSettings("GameRoomA", false, "Stinger", 7, 0.25f));
        GameplaySettingsList.Add(new GameplayPlaylistSettings("GameJam", false, null, 0, 0.25f));
        GameplaySettingsList.Add(new GameplayPlaylistSettings("GameRoomC", false, "Stinger", 7, 0.25f));
        GameplaySettingsList.Add(new GameplayPlaylistSettings("GameRoomD", false, "Stinger", 7, 0.25f));
        GameplaySettingsList.Add(new GameplayPlaylistSettings("GameRoomE", false, "Stinger", 7, 0.25f));
        GameplaySettingsList.Add(new GameplayPlaylistSettings("GameRoomF", false, "Stinger", 7, 0.25f));
        GameplaySettingsList.Add(new GameplayPlaylistSettings("GameRoomG", false, "Stinger", 7, 0.25f));
    }

    void AddSetupTracks()
    {
        setupPlaylists.Add("SetupRoom");
        setupPlaylists.Add("SetupRoomD");
        setupPlaylists.Add("SetupRoomE");
    }

    public void LoadCurrentGameplayMusic()
    {
        // Hands the list's own object to the controller, so changes the controller makes to it
        // persist in the list.
        GameplayMusicController.ChangeSettings(GameplaySettingsList[currentGameplaySong]);
    }

    public void LoadRandomGameplayMusic()
    {
        // The upper bound is exclusive, so any entry, built-in or loaded, can be chosen.
        int index = rand.Next(0, GameplaySettingsList.Count);
        GameplayMusicController.ChangeSettings(GameplaySettingsList[index]);
    }

    public void PlayGameplayMusic()
    {
        StopOtherMusic();
        if (GameplayMusicController != null) GameplayMusicController.PlayMusic();
    }

    public void PlayIntroMusic()
    {
        StopGameplayMusic();
        if (MusicController != null) MusicController.PlayIntroMusic();
    }

    public void PlayTitleMusic()
    {
        StopGameplayMusic();
        if (MusicController != null) MusicController.PlayTitleMusic();
    }

    public void PlaySetupMusic()
    {
        StopGameplayMusic();
        if (MusicController != null)
        {
            // With fading off, the fixed second Intro song plays; otherwise a random setup
            // playlist starts.
            if (!Instance.MusicController.ShouldFade)
            {
                MusicController.PlaySetupMusic();
            }
            else
            {
                int index = rand.Next(0, setupPlaylists.Count);
                MusicController.PlayPlaylist(setupPlaylists[index]);
            }


        }
    }

    public void PlayPostGameWinMusic()
    {
        StopGameplayMusic();
        if (MusicController != null) MusicController.PlayPostGameWinMusic();
    }

    public void PlayPostGameLoseMusic()
    {
        StopGameplayMusic();
        if (MusicController != null) MusicController.PlayPostGameLoseMusic();
    }

    public void StopMusic()
    {
        StopGameplayMusic();
        StopOtherMusic();
    }

    protected void StopGameplayMusic()
    {
        if (GameplayMusicController != null) GameplayMusicController.StopMusic();
    }

    protected void StopOtherMusic()
    {
        if (MusicController != null) MusicController.StopPlaylist();
    }

    public void FadeToVolume(float volume, float duration)
    {
        if (GameplayMusicController != null) GameplayMusicController.FadeToVolume(volume, duration);
        if (MusicController != null) MusicController.FadeToVolume(volume, duration);
    }

    public void SetVolume(float musicVolume, bool updateVolume)
    {
        if (GameplayMusicController != null) GameplayMusicController.SetVolume(musicVolume, updateVolume);
        if (MusicController != null) MusicController.SetVolume(musicVolume, updateVolume);
    }

    /// <summary>
    /// Directory.GetDirectories throws DirectoryNotFoundException when a folder is missing, so both
    /// mods folders must exist before this is called.
    /// </summary>
    public void LoadMusic()
    {
        LoadGameplayMusic();
        LoadSetupMusic();
    }

    protected void LoadGameplayMusic()
    {
        string[] gameplayList = Directory.GetDirectories(Path.Combine(Directory.GetCurrentDirectory(), GAMEPLAY_PATH));
        foreach(string dir in gameplayList)
        {
            // Each subfolder becomes a playlist appended after the built-ins, with no stinger and
            // crossfade off.
            string playlistname = CreatePlaylist(dir);
            GameplaySettingsList.Add(new GameplayPlaylistSettings(playlistname, false, null, 0, 0.25f));
        }
    }

    protected void LoadSetupMusic()
    {
        string[] gameplayList = Directory.GetDirectories(Path.Combine(Directory.GetCurrentDirectory(), SETUP_PATH));
        foreach (string dir in gameplayList)
        {
            
        }
    }

    protected string CreatePlaylist(string directory)
    {
        MasterAudio.Playlist playlist = new MasterAudio.Playlist();
        playlist.playlistName = Path.GetFileName(directory);
        // Override mode with zero time makes song changes in this playlist cut without a
        // crossfade.
        playlist.crossfadeMode = MasterAudio.Playlist.CrossfadeTimeMode.Override;
        playlist.crossFadeTime = 0;
        string[] filepaths = Directory.GetFiles(directory);
        foreach(string file in filepaths)
        {
            // The test is a substring check on the full path, so a file is kept if "ogg" or "wav"
            // appears anywhere in it.
            if (!(file.Contains("ogg") || file.Contains("wav"))) continue;
            MusicSetting setting = new MusicSetting();
            setting.alias = Path.GetFileNameWithoutExtension(file);
            WWW url = new WWW("file:///" + file.Replace("\\","/"));
            // Spins until the file is read, blocking the calling thread for the whole load.
            while (!url.isDone) { }
            setting.clip = url.GetAudioClip();
            // Clip names keep the extension, while the alias is the bare file name.
            setting.clip.name = Path.GetFileName(file);
            playlist.MusicSettings.Add(setting);
        }
        // Registering with MasterAudio lets ChangePlaylist find the playlist by its folder name.
        MasterAudio.Instance.musicPlaylists.Add(playlist);
        return playlist.playlistName;
    }

    public string GetCurrentGameplayTitle()
    {
        return GameplaySettingsList[currentGameplaySong].PlaylistName;
    }

    /// <summary>
    /// At the last entry the index stays put, so repeated calls keep returning the final title.
    /// </summary>
    public string NextGameplaySong()
    {
        if (currentGameplaySong < GameplaySettingsList.Count - 1)
        {
            currentGameplaySong++;
        }
            
        return GameplaySettingsList[currentGameplaySong].PlaylistName;
    }

    public string PreviousGameplaySong()
    {
        if (currentGameplaySong > 0)
        {
            currentGameplaySong--;
        }
            
        return GameplaySettingsList[currentGameplaySong].PlaylistName;
    }
}
