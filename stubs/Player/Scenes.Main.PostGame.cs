// The player's post-game stage (held by the gameplay scene's SceneManager): its room with the binder that shows the result.
using EngineStandIn;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Post-game stage

        /// <summary>The post-game stage with its room; the gameplay scene's SceneManager holds it.</summary>
        public static GameObject BuildMainPostGameState()
        {
            PostGameState state = Make<PostGameState>("PostGameState");
            state.RoomPrefab = BuildMainPostGameRoom();
            return state.gameObject;
        }

        /// <summary>The post-game room: the player's spawn, the binder's spawn and drop points, the floor light and its lighting.</summary>
        private static PostGameRoom BuildMainPostGameRoom()
        {
            PostGameRoom room = Make<PostGameRoom>("PostGameRoom");
            room.gameObject.AddComponent<LightmapRoom>();
            room.PlayerSpawnPosition = Child("PlayerSpawn", room.gameObject).transform;
            room.BombBinderSpawnPosition = Child("BombBinderSpawn", room.gameObject).transform;
            room.BombBinderDropPosition = Child("BombBinderDrop", room.gameObject).transform;
            room.FloorLight = Child("FloorLight", room.gameObject);
            room.BombBinderOpenDelay = 0.5f;
            room.BombBinderCloseDelay = 0.3f;
            room.BombBinderPrefab = BuildMainBombBinder();
            return room;
        }

        #endregion
    }
}
