// Stand-in for RootMotion.FinalIK (Final IK plug-in), whose namespace the game imports but whose types it does not use: one component type.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class LookAtIK : MonoBehaviour
    {
    }
}
