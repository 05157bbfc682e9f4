// Test helper: starts the game from the player's first scene in a fresh persistent data folder, as the player does.
using System;
using System.IO;
using System.Reflection;
using EngineStandIn;
using Player;

namespace Tests
{
    public static partial class GameHarness
    {
        /// <summary>A fresh process as far as the game can tell: no objects, no singletons, a new data folder.</summary>
        public static string NewWorld(string dir = null)
        {
            Engine.Reset();
            ResetGameStatics();
            dir = dir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Engine.PersistentDataPath = dir;
            Scenes.Register();
            return dir;
        }

        /// <summary>Starts the player's first scene in the current world and runs frames until the start is done.</summary>
        public static void Boot()
        {
            Engine.Boot(Scenes.FirstScene, Scenes.GameAssembly, typeof(Engine).Assembly);
            Engine.RunUntil(() => KTInputManager.Instance != null, 600);
        }

        /// <summary>Forgets the game's singletons, static events and once-per-process flags.</summary>
        private static void ResetGameStatics()
        {
            foreach (Type type in Scenes.GameAssembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly)
                    {
                        continue;
                    }
                    string name = f.Name.Replace("<", string.Empty).Replace(">k__BackingField", string.Empty).TrimStart('_').ToLowerInvariant();
                    bool singleton = (name == "instance" || name == "s_instance") && !f.FieldType.IsValueType;
                    if (singleton || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(null, null);
                    }
                }
            }
            typeof(Preloader).GetField("hasDoneFirstLoad", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            typeof(LoadingManager).GetField("hasDoneFirstLoad", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        }
    }
}
