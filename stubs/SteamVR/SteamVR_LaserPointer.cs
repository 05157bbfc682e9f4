// Stand-in for SteamVR_LaserPointer (SteamVR plug-in): the pointer beam component of a controller.
using UnityEngine;

public class SteamVR_LaserPointer : MonoBehaviour
{
}
