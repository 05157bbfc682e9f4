// Stand-in for UnityEngine.GUILayout (immediate-mode on-screen GUI): there is no screen, so it shows nothing.
namespace UnityEngine
{
    public static class GUILayout
    {
        public static void Label(string text)
        {
        }
    }
}
