// Stand-in for TMPro.TextMeshPro (text drawn in the 3D world by a mesh renderer).
using UnityEngine;

namespace TMPro
{
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMeshPro : TMP_Text
    {
    }
}
