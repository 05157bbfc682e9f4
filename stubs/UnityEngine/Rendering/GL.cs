// Stand-in for UnityEngine.GL (engine rendering): immediate-mode drawing, which draws nothing here.
namespace UnityEngine
{
    public static class GL
    {
        public static void Begin(int mode)
        {
        }

        public static void End()
        {
        }

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }

        public static void Color(Color c)
        {
        }

        public static void Vertex3(float x, float y, float z)
        {
        }

        public static void LoadOrtho()
        {
        }

        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }
    }
}
