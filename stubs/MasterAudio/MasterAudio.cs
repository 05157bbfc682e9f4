// Stand-in for DarkTonic.MasterAudio.MasterAudio (the sound hub: its sound groups, buses, playlists and volume; plays nothing).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        private static MasterAudio instance;
        private static float masterVolumeLevel = 1f;
        private static readonly HashSet<string> mutedBuses = new HashSet<string>();

        public List<Playlist> musicPlaylists = new List<Playlist>();

        public static MasterAudio Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<MasterAudio>();
                }
                return instance;
            }
        }

        public static float MasterVolumeLevel
        {
            get { return masterVolumeLevel; }
            set { masterVolumeLevel = value; }
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Volume, pitch, delay and variation name are ignored here, and the next variation plays
        /// as is, while MasterAudio applies each of them.
        /// </summary>
        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            return Play(sType);
        }

        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            return Play(sType) != null;
        }

        /// <summary>
        /// The transform, attachToSource and isChaining are ignored in this stub, so the sound is
        /// not placed at or tied to the source as in MasterAudio.
        /// </summary>
        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool attachToSource = false, bool isChaining = false)
        {
            return Play(sType);
        }

        public static bool PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            return Play(sType) != null;
        }

        public static PlaySoundResult PlaySound3DFollowTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            return Play(sType);
        }

        public static bool PlaySound3DFollowTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            return Play(sType) != null;
        }

        // Stops every sound of every group; playlists go on.
        public static void StopMixer()
        {
            MasterAudio ma = Instance;
            if (ma == null)
            {
                return;
            }
            foreach (MasterAudioGroup group in ma.GetComponentsInChildren<MasterAudioGroup>(true))
            {
                foreach (SoundGroupVariation variation in group.groupVariations)
                {
                    variation.Stop();
                }
            }
        }

        /// <summary>
        /// Only the bus name is recorded, and nothing here reads it, so sounds on that bus still
        /// play, unlike MasterAudio, which mutes the bus's groups.
        /// </summary>
        public static void MuteBus(string busName)
        {
            mutedBuses.Add(busName);
        }

        /// <summary>
        /// Only the recorded bus names are dropped here; MasterAudio also unmutes muted groups and
        /// playlists.
        /// </summary>
        public static void UnmuteEverything()
        {
            mutedBuses.Clear();
        }

        // Builds a sound group under the hub from a dynamic group: each variation is copied as many times as its weight.
        public static Transform CreateSoundGroup(DynamicSoundGroup aGroup, string creatorObjectName, bool errorOnExisting = true)
        {
            // Only the voice limit, each variation's clip and its weight are carried over here;
            // the dynamic group's other settings are dropped, while MasterAudio copies them.
            MasterAudio ma = Instance;
            if (ma == null)
            {
                Debug.LogError("No MasterAudio in the scene; cannot create Sound Group '" + aGroup.name + "'.");
                return null;
            }
            string groupName = aGroup.name;
            if (FindGroup(groupName) != null)
            {
                if (errorOnExisting)
                {
                    Debug.LogError("Sound Group '" + groupName + "' already exists; '" + creatorObjectName + "' cannot create it again.");
                }
                return null;
            }

            GameObject groupObject = new GameObject(groupName);
            groupObject.transform.parent = ma.transform;
            MasterAudioGroup group = groupObject.AddComponent<MasterAudioGroup>();
            group.voiceLimitCount = aGroup.voiceLimitCount;
            foreach (DynamicGroupVariation dynamicVariation in aGroup.groupVariations)
            {
                AudioSource dynamicSource = dynamicVariation.GetComponent<AudioSource>();
                for (int i = 0; i < Math.Max(1, dynamicVariation.weight); i++)
                {
                    GameObject variationObject = new GameObject(dynamicVariation.name);
                    variationObject.transform.parent = groupObject.transform;
                    AudioSource source = variationObject.AddComponent<AudioSource>();
                    source.playOnAwake = false;
                    if (dynamicSource != null)
                    {
                        source.clip = dynamicSource.clip;
                    }
                    variationObject.AddComponent<SoundGroupVariation>();
                }
            }
            return groupObject.transform;
        }

        // The group leaves the hub at once, so a group of the same name can be created in the same frame.
        public static void DeleteSoundGroup(string sType)
        {
            MasterAudioGroup group = FindGroup(sType);
            if (group == null)
            {
                return;
            }
            group.transform.parent = null;
            Destroy(group.gameObject);
        }

        public static MasterAudioGroup GrabGroup(string sType, bool logIfMissing = true)
        {
            MasterAudioGroup group = FindGroup(sType);
            if (group == null && logIfMissing)
            {
                Debug.LogError("Could not grab Sound Group '" + sType + "' because it does not exist in this scene.");
            }
            return group;
        }

        public static AudioGroupInfo GetGroupInfo(string sType)
        {
            // An empty info object for any existing group, while MasterAudio's info carries the
            // group and its variations' sources.
            return FindGroup(sType) == null ? null : new AudioGroupInfo();
        }

        internal static Playlist GrabPlaylist(string playlistName)
        {
            MasterAudio ma = Instance;
            return ma == null ? null : ma.musicPlaylists.Find(p => p.playlistName == playlistName);
        }

        // The hub's groups are the MasterAudioGroup components under it, known by their GameObject's name.
        private static MasterAudioGroup FindGroup(string sType)
        {
            MasterAudio ma = Instance;
            if (ma == null)
            {
                return null;
            }
            foreach (MasterAudioGroup group in ma.GetComponentsInChildren<MasterAudioGroup>(true))
            {
                if (group.name == sType)
                {
                    return group;
                }
            }
            return null;
        }

        // The plug-in's answer to a play request: the variation that took it, or null (with a warning) when
        // there is no such group.
        private static PlaySoundResult Play(string sType)
        {
            if (string.IsNullOrEmpty(sType))
            {
                return null;
            }
            if (Instance == null)
            {
                Debug.LogWarning("No MasterAudio in the scene; cannot play sound '" + sType + "'.");
                return null;
            }
            MasterAudioGroup group = FindGroup(sType);
            if (group == null)
            {
                Debug.LogWarning("Could not locate Sound Group '" + sType + "'.");
                return null;
            }
            SoundGroupVariation variation = group.NextVariation();
            if (variation == null)
            {
                Debug.LogWarning("Sound Group '" + sType + "' has no variations to play.");
                return null;
            }
            variation.Play();
            // Only ActingVariation is filled in here; MasterAudio's result also reports whether
            // the sound was played or scheduled.
            return new PlaySoundResult { ActingVariation = variation };
        }

        public class AudioGroupInfo
        {
        }

        [Serializable]
        public class Playlist
        {
            public string playlistName;
            public CrossfadeTimeMode crossfadeMode;
            public float crossFadeTime;
            public List<MusicSetting> MusicSettings = new List<MusicSetting>();

            public enum CrossfadeTimeMode
            {
                UseMasterSetting,
                Override
            }
        }
    }
}
