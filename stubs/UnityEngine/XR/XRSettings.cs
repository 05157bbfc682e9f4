// Stand-in for UnityEngine.XR.XRSettings (engine VR): no VR device is loaded, so XR stays off.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        // Turning XR on needs a loaded device, and there is none.
        public static bool enabled
        {
            get { return false; }
            set { }
        }

        public static string loadedDeviceName
        {
            get { return string.Empty; }
        }

        public static bool showDeviceView { get; set; } = true;

        public static float eyeTextureResolutionScale { get; set; } = 1f;
    }
}
