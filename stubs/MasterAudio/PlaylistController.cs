// Stand-in for DarkTonic.MasterAudio.PlaylistController (plays a playlist: current playlist, song, queue and volume as state).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaylistController : MonoBehaviour
    {
        [SerializeField]
        protected float _playlistVolume = 1f;

        private readonly Queue<MusicSetting> queue = new Queue<MusicSetting>();
        private MusicSetting currentSong;
        private bool isFading;
        private float fadeFrom;
        private float fadeTo;
        private float fadeTime;
        private float fadeElapsed;
        private Action fadeCompleted;

        public MasterAudio.Playlist CurrentPlaylist { get; private set; }

        public bool HasPlaylist
        {
            get { return CurrentPlaylist != null; }
        }

        public float PlaylistVolume
        {
            get { return _playlistVolume; }
            set { _playlistVolume = value; }
        }

        // The song now playing, or null when the playlist is stopped.
        internal MusicSetting CurrentSong
        {
            get { return currentSong; }
        }

        // A song without a song name takes its alias, else its clip's name.
        public void ChangePlaylist(string playlistName, bool playFirstClip = true)
        {
            MasterAudio.Playlist playlist = MasterAudio.GrabPlaylist(playlistName);
            if (playlist == null)
            {
                Debug.LogError("Playlist '" + playlistName + "' was not found in MasterAudio.");
                return;
            }
            foreach (MusicSetting song in playlist.MusicSettings)
            {
                if (string.IsNullOrEmpty(song.songName))
                {
                    song.songName = !string.IsNullOrEmpty(song.alias) ? song.alias : (song.clip != null ? song.clip.name : null);
                }
            }
            CurrentPlaylist = playlist;
            queue.Clear();
            currentSong = null;
            if (playFirstClip)
            {
                PlayAt(0);
            }
        }

        public void RestartPlaylist()
        {
            if (!HasPlaylist)
            {
                return;
            }
            queue.Clear();
            PlayAt(0);
        }

        public void PlayNextSong()
        {
            if (!HasPlaylist)
            {
                return;
            }
            if (queue.Count > 0)
            {
                // A queued song takes over at once, with no crossfade: crossFadeTime and
                // crossfadeMode are never read in this stub, unlike PlaylistController.
                currentSong = queue.Dequeue();
                return;
            }
            int index = currentSong == null ? -1 : CurrentPlaylist.MusicSettings.IndexOf(currentSong);
            PlayAt(index + 1 < CurrentPlaylist.MusicSettings.Count ? index + 1 : 0);
        }

        public void PlaySong(MusicSetting setting, AudioPlayType playType)
        {
            // The song is only marked as current; playType is ignored and no audio starts, unlike
            // PlaylistController, which plays the clip.
            currentSong = setting;
        }

        // The song follows the current one; with nothing playing it starts at once.
        public void QueuePlaylistClip(string clipName, bool scheduleNow = false)
        {
            // scheduleNow is ignored here, so a queued song always waits for PlayNextSong unless
            // nothing is playing.
            MusicSetting song = HasPlaylist ? CurrentPlaylist.MusicSettings.Find(s => s.songName == clipName) : null;
            if (song == null)
            {
                Debug.LogWarning("Song '" + clipName + "' is not in the current playlist.");
                return;
            }
            if (currentSong == null)
            {
                currentSong = song;
            }
            else
            {
                queue.Enqueue(song);
            }
        }

        public void ClearQueue()
        {
            queue.Clear();
        }

        public void StopPlaylist(bool onlyFadingClip = false)
        {
            // onlyFadingClip is ignored and the playlist stays selected; dropping the current song
            // is the whole stop here, since no audio source is ever playing.
            currentSong = null;
        }

        // Moves PlaylistVolume to the target over fadeTime seconds of (unscaled) engine time.
        public void FadeToVolume(float targetVolume, float fadeTime, Action completionCallback = null)
        {
            if (fadeTime <= 0f)
            {
                isFading = false;
                _playlistVolume = targetVolume;
                if (completionCallback != null)
                {
                    completionCallback();
                }
                return;
            }
            isFading = true;
            fadeFrom = _playlistVolume;
            fadeTo = targetVolume;
            this.fadeTime = fadeTime;
            fadeElapsed = 0f;
            fadeCompleted = completionCallback;
        }

        private void Update()
        {
            if (!isFading)
            {
                return;
            }
            fadeElapsed += Time.unscaledDeltaTime;
            float ratio = Mathf.Clamp01(fadeElapsed / fadeTime);
            _playlistVolume = Mathf.Lerp(fadeFrom, fadeTo, ratio);
            if (ratio >= 1f)
            {
                isFading = false;
                if (fadeCompleted != null)
                {
                    fadeCompleted();
                }
            }
        }

        private void PlayAt(int index)
        {
            currentSong = index < CurrentPlaylist.MusicSettings.Count ? CurrentPlaylist.MusicSettings[index] : null;
        }

        public enum AudioPlayType
        {
            PlayNow
        }
    }
}
