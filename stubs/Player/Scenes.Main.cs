// The player's the main scene (mainScene): the game states, rooms and their props.
using EngineStandIn;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Main scene

        private static void RegisterMain()
        {
        }

        #endregion
    }
}
