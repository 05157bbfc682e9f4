// The player's the title scene (titleScene) and the prefabs that the title and loading screens load.
using EngineStandIn;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Title scene

        private static void RegisterTitle()
        {
        }

        #endregion
    }
}
