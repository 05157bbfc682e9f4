// Test helper: starts the game from the player's first scene in a fresh persistent data folder, as the player does.
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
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

        /// <summary>
        /// Forgets the game's singletons, static events and once-per-process flags, then runs again the static
        /// initializers of the classes whose singletons it forgot (those made when the class loads), as a new process would.
        /// </summary>
        private static void ResetGameStatics()
        {
            foreach (Type type in Scenes.GameAssembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                bool forgotSingleton = false;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly)
                    {
                        continue;
                    }
                    bool singleton = f.FieldType.IsAssignableFrom(type) && !f.FieldType.IsValueType && f.FieldType != typeof(object);
                    if (singleton || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        forgotSingleton |= singleton;
                        f.SetValue(null, null);
                    }
                }
                if (forgotSingleton && type.TypeInitializer != null)
                {
                    RunStaticInitializer(type);
                }
            }
            typeof(Preloader).GetField("hasDoneFirstLoad", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            typeof(LoadingManager).GetField("hasDoneFirstLoad", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            // InControl keeps its devices, action sets and listeners (an old input manager's among them) for the process.
            foreach (FieldInfo f in typeof(InControl.InputManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (f.GetValue(null) is System.Collections.IList list && !(list is System.Collections.ObjectModel.ReadOnlyCollection<InControl.InputDevice>) && f.Name != "joystickProfiles")
                {
                    list.Clear();
                }
                else if (f.Name == "activeDevice" || typeof(Delegate).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(null, null);
                }
            }
        }

        /// <summary>Runs the class's static initializer once more (reflection will not run it twice).</summary>
        private static void RunStaticInitializer(Type type)
        {
            DynamicMethod method = new DynamicMethod("Rerun" + type.Name, null, Type.EmptyTypes, type.Module, true);
            ILGenerator il = method.GetILGenerator();
            il.Emit(OpCodes.Call, type.TypeInitializer);
            il.Emit(OpCodes.Ret);
            ((Action)method.CreateDelegate(typeof(Action)))();
        }
    }
}
