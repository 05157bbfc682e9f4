// Stand-in for UnityEngine.Cursor (engine input): the mouse cursor's visibility kept as state.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        // There is no real pointer to show an image on.
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }
}
