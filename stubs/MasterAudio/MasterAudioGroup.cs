// Stand-in for DarkTonic.MasterAudio.MasterAudioGroup (one sound group: its variations are its children).
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudioGroup : MonoBehaviour
    {
        public int voiceLimitCount = 1;

        private int nextIndex;

        public List<SoundGroupVariation> groupVariations
        {
            get { return new List<SoundGroupVariation>(GetComponentsInChildren<SoundGroupVariation>(true)); }
        }

        // Variations take turns, each one in order.
        internal SoundGroupVariation NextVariation()
        {
            List<SoundGroupVariation> variations = groupVariations;
            if (variations.Count == 0)
            {
                return null;
            }
            SoundGroupVariation variation = variations[nextIndex % variations.Count];
            nextIndex = (nextIndex + 1) % variations.Count;
            return variation;
        }
    }
}
