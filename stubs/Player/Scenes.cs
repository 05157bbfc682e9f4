// The player's scenes and prefabs: plain GameObject trees holding the game's own components, registered by name and path.
using System.Reflection;

namespace Player
{
    public static class Scenes
    {
        public const string FirstScene = "preloaderScene";

        /// <summary>The game's own assembly (Assembly-CSharp).</summary>
        public static Assembly GameAssembly
        {
            get { return Assembly.Load("Assembly-CSharp"); }
        }

        /// <summary>Registers every scene and prefab; false while the first scene cannot be built yet.</summary>
        public static bool Register()
        {
            return false;
        }
    }
}
