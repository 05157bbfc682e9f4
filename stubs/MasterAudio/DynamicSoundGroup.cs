// Stand-in for DarkTonic.MasterAudio.DynamicSoundGroup (a group built at run time, handed to CreateSoundGroup).
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class DynamicSoundGroup : MonoBehaviour
    {
        public List<DynamicGroupVariation> groupVariations = new List<DynamicGroupVariation>();
        public int voiceLimitCount = 1;
    }
}
