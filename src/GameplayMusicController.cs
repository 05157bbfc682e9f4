/*
 * Drives the in-round music from the bomb timer: once PlayMusic loads the playlist named in
 * Settings, each frame picks a song index from the fraction of round time left, so later songs
 * play as time runs down. Below 30 seconds it jumps straight to the last song, and slightly before
 * that it fires a one-shot stinger sound. Volume is the product of Settings.MaxVolume and the
 * level passed to SetVolume.
 */
using DarkTonic.MasterAudio;
using RootMotion.FinalIK;
using UnityEngine;

[RequireComponent(typeof(PlaylistController))]
public class GameplayMusicController : MonoBehaviour {
    PlaylistController controller;
    public GameplayPlaylistSettings Settings;
    /// <summary>
    /// Index of the song last asked to play; starts at 0.
    /// </summary>
    private int songIndex;
    private int totalSongs;
    private bool isPlaying = false;
    /// <summary>
    /// Song count read in PlayMusic; the index maths in Update rely on it, which the isPlaying
    /// checks guard.
    /// </summary>
    private int playlistLength;
    /// <summary>
    /// Stays 0 until SetVolume runs, which makes FadeToVolume fade to silence.
    /// </summary>
    private float volumeLevel;
    PlaySoundResult stingerResult;
    void Awake () {
        isPlaying = false;
        controller = GetComponent<PlaylistController>();
        // An empty PlaylistName makes Update return at once until ChangeSettings supplies a real
        // one.
        Settings = new GameplayMusicController.GameplayPlaylistSettings(string.Empty, false, string.Empty, 0, 0.25f);
    }

    public void ChangeSettings(GameplayPlaylistSettings settings)
    {
        Settings = settings;
    }
    void Update () {
        if (Settings.PlaylistName == string.Empty || SceneManager.Instance == null || SceneManager.Instance.GameplayState == null) { return; }

        // Threshold is 30 seconds plus the stinger time passed through AdjustTime, so the stinger
        // sounds shortly before the switch to the final song.
        if (isPlaying && Settings.StingerName != null && Settings.StingerName != string.Empty && SceneManager.Instance.GameplayState.GetTimeRemaining() < (30 + SceneManager.Instance.GameplayState.AdjustTime(Settings.StingerTime)))
        {
            stingerResult = MasterAudio.PlaySound3DAtTransform(Settings.StingerName, transform);
            // Nulling the name on the settings object keeps the stinger from firing again for as
            // long as that object is in use.
            Settings.StingerName = null;
        }

        // Checked first, so in the last 30 seconds neither time-based branch below runs.
        if (isPlaying && SceneManager.Instance.GameplayState.GetTimeRemaining() < 30)
        {
            if (songIndex != playlistLength - 1)
            {
                // PlayNow switches immediately, and the index check makes the switch happen only
                // once.
                songIndex = playlistLength - 1;
                controller.ClearQueue();
                controller.PlaySong(controller.CurrentPlaylist.MusicSettings[songIndex],
                    PlaylistController.AudioPlayType.PlayNow);
            }

        }else if (Settings.useCrossfade && isPlaying)
        {
            float remaining = SceneManager.Instance.GameplayState.GetTimeRemaining();
            float total = SceneManager.Instance.GameplayState.GetTotalRoundTime();
            // Maps elapsed fraction across all songs: with 5 songs and half the time left, 5 -
            // 0.5*5 = 2.5, cast to 2; with full time left it gives 0.
            int index = (int)(playlistLength - (remaining / total) * playlistLength);
            index = Mathf.Clamp(index, 0, playlistLength - 1);
            if (songIndex != index)
            {
                songIndex = index;
                controller.ClearQueue();
                controller.QueuePlaylistClip(controller.CurrentPlaylist.MusicSettings[songIndex].songName, true);
            }

        } else if (isPlaying && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.Bomb != null)
        {
            float remaining = SceneManager.Instance.GameplayState.GetTimeRemaining();
            float total = SceneManager.Instance.GameplayState.GetTotalRoundTime();
            // Spreads over all songs but the last, which is kept for the final 30 seconds: with 5
            // songs, full time gives 5 - 1*4 = 1, half time gives 5 - 2 = 3, and the clamp holds
            // it at 3 (length minus 2).
            int index = (int)(playlistLength - (remaining / total) * (playlistLength - 1));
            index = Mathf.Clamp(index, 0, playlistLength - 2);
            if (songIndex != index)
            {
                songIndex = index;
                controller.ClearQueue();
                controller.QueuePlaylistClip(controller.CurrentPlaylist.MusicSettings[songIndex].songName, true);
            }
        }           
    }


    public void PlayMusic()
    {
        controller.ChangePlaylist(Settings.PlaylistName, true);
        controller.RestartPlaylist();
        // Read after ChangePlaylist so the count matches the playlist just loaded.
        playlistLength = controller.CurrentPlaylist.MusicSettings.Count;
        isPlaying = true;
    }

    public void StopMusic()
    {
        isPlaying = false;
        controller.StopPlaylist();
        // Also stops a stinger still sounding, since it plays outside the playlist.
        if (stingerResult != null && stingerResult.ActingVariation != null)
        {
            stingerResult.ActingVariation.Stop();
        }
    }

    public void FadeToVolume(float targetVolume, float fadeTime)
    {
        // Example: target 1, MaxVolume 0.25 and level 0.8 give 0.2.
        controller.FadeToVolume(targetVolume * Settings.MaxVolume * volumeLevel, fadeTime);
    }

    public void SetVolume(float level, bool updateVolume)
    {
        volumeLevel = level;
        if (updateVolume) controller.PlaylistVolume = Settings.MaxVolume * volumeLevel;
    }

    /// <summary>
    /// Per-playlist options; a null or empty StingerName means no stinger, and StingerTime shifts
    /// when it plays.
    /// </summary>
    public class GameplayPlaylistSettings
    {
        public bool useCrossfade;
        public string StingerName;
        public float StingerTime;
        public float MaxVolume;
        public string PlaylistName;
        public GameplayPlaylistSettings(string PlaylistName, bool useCrossfade, string StingerName, float StingerTime, float MaxVolume)
        {
            this.useCrossfade = useCrossfade;
            this.StingerName = StingerName;
            this.StingerTime = StingerTime;
            this.MaxVolume = MaxVolume;
            this.PlaylistName = PlaylistName;
        }
    }
}
