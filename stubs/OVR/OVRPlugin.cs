// Stand-in for OVRPlugin (Oculus integration): the runtime's settings.
public static class OVRPlugin
{
    public static bool occlusionMesh { get; set; }
}
