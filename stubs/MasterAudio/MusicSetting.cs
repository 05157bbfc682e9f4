// Stand-in for DarkTonic.MasterAudio.MusicSetting (one song of a playlist).
using System;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    [Serializable]
    public class MusicSetting
    {
        public string alias;
        public AudioClip clip;
        public string songName;
    }
}
