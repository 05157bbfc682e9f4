using UnityEngine;

/// <summary>
/// A light attached to this object are prevented from going on during a lightmap bake, but it's light is contributed at runtime.
/// Used for point lights that are too close to a mesh they'd make pixeled/artifacted shadows.
/// </summary>
public class RuntimeOnlyLight : MonoBehaviour
{


}
