/*
 * Plays the non-gameplay music (title, intro, setup, post-game win and lose) by switching the
 * attached PlaylistController between playlists named by fixed strings. Volume is MaxVolume times
 * the level given to SetVolume, and fades run only while ShouldFade is true.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

[RequireComponent(typeof(PlaylistController))]
public class MusicController : MonoBehaviour {
    PlaylistController playlistController;
    public float MaxVolume = 0.25f;
    public bool ShouldFade;
    /// <summary>
    /// Starts at 0, so before SetVolume any fade goes to silence.
    /// </summary>
    float volumeLevel = 0;

    void Awake()
    {
        playlistController = GetComponent<PlaylistController>();
        ShouldFade = true;
    }
    public void PlayTitleMusic()
    {
        playlistController.ChangePlaylist("Title", true);
    }

    public void PlayIntroMusic()
    {
        playlistController.ChangePlaylist("Intro", true);
        playlistController.RestartPlaylist();
    }
    
    public void PlaySetupMusic()
    {
        // Reuses Intro if it is already loaded, then jumps to its second song, so that playlist
        // needs at least two songs.
        if (!playlistController.HasPlaylist || playlistController.CurrentPlaylist.playlistName != "Intro") playlistController.ChangePlaylist("Intro", true);
        playlistController.PlaySong(playlistController.CurrentPlaylist.MusicSettings[1], PlaylistController.AudioPlayType.PlayNow);
    }

    public void PlayPlaylist(string playlistName)
    {
        // Stops the old playlist first, then starts the new one with PlayNextSong.
        playlistController.StopPlaylist();
        playlistController.ChangePlaylist(playlistName, false);     
        playlistController.PlayNextSong();
    }

    public void PlayPostGameWinMusic()
    {
        playlistController.ChangePlaylist("PostGameWin", true);
        playlistController.RestartPlaylist();
    }

    public void PlayPostGameLoseMusic()
    {
        playlistController.ChangePlaylist("PostGameLose", true);
        playlistController.RestartPlaylist();
    }

    public void FadeToVolume(float targetVolume, float fadeTime)
    {
        if (ShouldFade) playlistController.FadeToVolume(targetVolume * MaxVolume * volumeLevel, fadeTime);
    }

    public void StopPlaylist()
    {
        playlistController.StopPlaylist();
    }

    public void SetVolume(float level, bool updateVolume)
    {
        volumeLevel = level;
        if (updateVolume) playlistController.PlaylistVolume = MaxVolume * volumeLevel;
    }
}
