// The player's the gameplay scenes and the bomb generator with its module prefabs.
using EngineStandIn;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Gameplay scenes

        private static void RegisterGameplay()
        {
        }

        #endregion
    }
}
