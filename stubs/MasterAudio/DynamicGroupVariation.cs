// Stand-in for DarkTonic.MasterAudio.DynamicGroupVariation (one clip of a dynamic group, with its weight).
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class DynamicGroupVariation : MonoBehaviour
    {
        public int weight = 1;
    }
}
