// Stand-in for Valve.VR (OpenVR API): the runtime's interfaces, which are absent (null) with no VR runtime; button ids.
namespace Valve.VR
{
    public enum EVRButtonId
    {
        k_EButton_SteamVR_Touchpad = 32,
        k_EButton_SteamVR_Trigger = 33
    }

    public class OpenVR
    {
        public static CVRCompositor Compositor
        {
            get { return null; }
        }

        public static CVROverlay Overlay
        {
            get { return null; }
        }
    }

    public class CVRCompositor
    {
        private CVRCompositor()
        {
        }

        public void FadeToColor(float fSeconds, float fRed, float fGreen, float fBlue, float fAlpha, bool bBackground)
        {
        }
    }

    public class CVROverlay
    {
        private CVROverlay()
        {
        }

        /// <summary>
        /// Creates no overlay and leaves the handle as given, unlike OpenVR.
        /// </summary>
        public void CreateOverlay(string pchOverlayKey, string pchOverlayName, ref ulong pOverlayHandle)
        {
        }

        public void ShowOverlay(ulong ulOverlayHandle)
        {
        }
    }
}
