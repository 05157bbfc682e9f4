// The player's the main scene (mainScene): the game states, rooms and their props.
using EngineStandIn;
using TMPro;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        #region Main scene

        private static void RegisterMain()
        {
            Engine.RegisterScene("mainScene", BuildMainScene);
            PostGameStateBuilder = BuildMainPostGameState;
            RegisterMainControlsTutorial();
            RegisterManual();
        }

        /// <summary>The main scene: a SceneManager with the unlock and setup stages (the round and its result are the gameplay scene's).</summary>
        private static void BuildMainScene()
        {
            SceneManager sceneManager = Make<SceneManager>("SceneManager");
            sceneManager.UnlockStatePrefab = Engine.BuildAsset(BuildMainUnlockState);
            sceneManager.SetupStatePrefab = Engine.BuildAsset(BuildMainSetupState);
        }

        #endregion

        #region Setup stage

        /// <summary>The setup stage with its one room.</summary>
        public static GameObject BuildMainSetupState()
        {
            SetupState state = Make<SetupState>("SetupState");
            state.RoomPrefabPool = new ObjectPool();
            state.RoomPrefabPool.Objects.Add(BuildMainSetupRoom());
            state.InGameManualPrefab = BuildInGameManual();
            return state.gameObject;
        }

        /// <summary>
        /// The setup room: a selectable root (the stage fills its 5 by 4 grid), the player's spawn, one layout of
        /// spawn points for every layout field, and the props it spawns.
        /// </summary>
        private static GameObject BuildMainSetupRoom()
        {
            SetupRoom room = Make<SetupRoom>("SetupRoom");
            room.gameObject.AddComponent<Selectable>();
            room.PlayerSpawnPosition = Child("PlayerSpawn", room.gameObject).transform;
            SetupSpawnPoints layout = Make<SetupSpawnPoints>("SpawnPoints", room.gameObject);
            layout.Menu = MainSpawnPoint("Menu", layout.gameObject, 0, 1);
            layout.FreePlay = MainSpawnPoint("FreePlay", layout.gameObject, 1, 1);
            layout.Bombs = MainSpawnPoint("Bombs", layout.gameObject, 2, 1);
            layout.Mods = MainSpawnPoint("Mods", layout.gameObject, 3, 1);
            layout.Manual = MainSpawnPoint("Manual", layout.gameObject, 4, 1);
            layout.AdditionalSpawnPoints.Add(MainSpawnPoint("ModHoldable", layout.gameObject, 0, 2));
            room.LegacySpawnPoints = layout;
            room.ManualBombsMenu = layout;
            room.ManualFreeplayBombsMenu = layout;
            room.FreeplayDevicePrefab = BuildMainFreeplayDevice();
            room.BombBinderPrefab = BuildMainBombBinder();
            room.DossierMenuPrefab = BuildMainDossier();
            room.ModManagerHoldablePrefab = BuildMainModManagerHoldable();
            room.ManualHoldablePrefab = BuildManualHoldable();
            ControlsPosterParent poster = Make<ControlsPosterParent>("ControlsPosterParent", room.gameObject);
            poster.ControlsPosterPrefab = BuildMainControlsPoster();
            AddRoundTournamentWhiteboard(room);
            return room.gameObject;
        }

        private static HoldableSpawnPoint MainSpawnPoint(string name, GameObject parent, int x, int y)
        {
            HoldableSpawnPoint point = Make<HoldableSpawnPoint>(name, parent);
            point.transform.localPosition = new Vector3(0.3f * (x - 2), 0f, 0.3f * y);
            point.HoldableTarget = Make<HoldableTarget>("HoldableTarget", point.gameObject);
            point.SelectableIndexX = x;
            point.SelectableIndexY = y;
            return point;
        }

        /// <summary>A prop the player picks up: a selectable with a highlight, a body and a floating holdable.</summary>
        private static T MainHoldable<T>(string name) where T : Component
        {
            T prop = Make<T>(name);
            MainSelectable(prop.gameObject);
            prop.gameObject.AddComponent<Rigidbody>();
            prop.gameObject.AddComponent<FloatingHoldable>();
            return prop;
        }

        /// <summary>
        /// A selectable with its highlight and the selectable area on it (set in the prefab: the rooms switch areas
        /// off as they are shown, before the selectables' Start would make them).
        /// </summary>
        private static Selectable MainSelectable(GameObject go)
        {
            Selectable selectable = go.GetComponent<Selectable>() ?? go.AddComponent<Selectable>();
            selectable.Highlight = Make<Highlightable>("Highlight", go);
            selectable.Highlight.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            selectable.SelectableArea = selectable.Highlight.gameObject.AddComponent<SelectableArea>();
            selectable.SelectableArea.Selectable = selectable;
            return selectable;
        }

        /// <summary>A selectable child of a grid, its Parent set.</summary>
        private static Selectable MainGridChild(Selectable parent, GameObject go)
        {
            Selectable selectable = MainSelectable(go);
            selectable.Parent = parent;
            return selectable;
        }

        private static void MainGrid(Selectable parent, int rowLength, params Selectable[] children)
        {
            parent.ChildRowLength = rowLength;
            parent.Children = children;
            foreach (Selectable child in children)
            {
                if (child != null)
                {
                    child.Parent = parent;
                }
            }
        }

        private static T MainText<T>(string name, GameObject parent) where T : Component
        {
            T text = Make<T>(name, parent);
            if (text.GetComponent<TextMeshPro>() == null)
            {
                text.gameObject.AddComponent<TextMeshPro>();
            }
            return text;
        }

        /// <summary>The controls poster on the wall, with the manual's website line and the line without it.</summary>
        private static GameObject BuildMainControlsPoster()
        {
            ControlsPoster poster = Make<ControlsPoster>("ControlsPoster");
            poster.ManualText = Make<TextMeshPro>("ManualText", poster.gameObject);
            poster.ManualTextNoURL = Make<TextMeshPro>("ManualTextNoURL", poster.gameObject);
            return poster.gameObject;
        }

        private static ModManagerHoldable BuildMainModManagerHoldable()
        {
            return MainHoldable<ModManagerHoldable>("ModManagerHoldable");
        }

        #endregion
    }
}
