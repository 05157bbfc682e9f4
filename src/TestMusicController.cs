/*
 * Test harness that loads the GameRoomG playlist on Awake and lets the A to D keys clear the queue
 * and queue the second through fifth songs, so the playlist needs at least five songs.
 */
using DarkTonic.MasterAudio;
using RootMotion.FinalIK;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestMusicController : MonoBehaviour {
    PlaylistController controller;
    GameplayMusicController.GameplayPlaylistSettings Settings;
    void Awake () {
        controller = GetComponent<PlaylistController>();
        // Only the playlist name is used here; the stinger and volume values are not read.
        Settings = new GameplayMusicController.GameplayPlaylistSettings(
            "GameRoomG", false, "Stinger", 7, 0.25f);
        controller.ChangePlaylist(Settings.PlaylistName,true);
        controller.RestartPlaylist();
    }

    void Update () {
        if (Input.GetKeyDown(KeyCode.A))
        {
            Debug.Log("Queue Track 2");
            controller.ClearQueue();
            controller.QueuePlaylistClip(controller.CurrentPlaylist.MusicSettings[1].songName,true);
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            Debug.Log("Queue Track 3");
            controller.ClearQueue();
            controller.QueuePlaylistClip(controller.CurrentPlaylist.MusicSettings[2].songName, true);
        }

        if (Input.GetKeyDown(KeyCode.C))
        {
            Debug.Log("Queue Track 4");
            controller.ClearQueue();
            // C and D pass false as the second argument, unlike A and B.
            controller.QueuePlaylistClip(controller.CurrentPlaylist.MusicSettings[3].songName, false);
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            Debug.Log("Queue Track 5");
            controller.ClearQueue();
            controller.QueuePlaylistClip(controller.CurrentPlaylist.MusicSettings[4].songName, false);
        }

    }
}
