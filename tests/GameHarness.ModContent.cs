// Test helpers for mods' content: mod folders written with a bundle file, the way into the setup room through the mod manager, a mods-only freeplay round.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.AutomatedTesting;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Settings;
using EngineStandIn;
using Newtonsoft.Json;
using UnityEngine;

namespace Tests
{
    public static partial class GameHarness
    {
        /// <summary>
        /// A new world whose local mods folder is inside its data folder (the real scenes throughout); Dispose puts
        /// the process-wide settings back.
        /// </summary>
        public sealed class ModContentWorld : IDisposable
        {
            private readonly string oldModPath;

            public string Dir { get; private set; }

            public string ModsDir { get; private set; }

            public ModContentWorld()
            {
                Dir = NewWorld();
                oldModPath = ModManager.MOD_PATH;
                ModsDir = Path.Combine(Dir, "mods");
                Directory.CreateDirectory(ModsDir);
                ModManager.MOD_PATH = ModsDir;
                ModManagerManualInstructionScreen.HasShownOnce = true;
            }

            /// <summary>A mod folder with its modInfo.json and one bundle file holding the objects given.</summary>
            public string AddMod(string id, object[] gameObjects = null, object[] scriptableObjects = null, string[] audioClips = null)
            {
                string path = Path.Combine(ModsDir, id);
                Directory.CreateDirectory(path);
                File.WriteAllText(Path.Combine(path, "modInfo.json"), JsonConvert.SerializeObject(new { id = id, title = "Mod " + id, version = "1.0" }));
                File.WriteAllText(Path.Combine(path, id + ".bundle"), JsonConvert.SerializeObject(new
                {
                    gameObjects = gameObjects ?? new object[0],
                    scriptableObjects = scriptableObjects ?? new object[0],
                    audioClips = audioClips ?? new string[0],
                }));
                return path;
            }

            /// <summary>
            /// The mod's own assembly in its folder: one script type (a MonoBehaviour with a public float field), as
            /// a mod's compiler would write it.
            /// </summary>
            public void AddModAssembly(string modPath, string assemblyName, string typeName, string fieldName)
            {
                System.Reflection.Emit.PersistedAssemblyBuilder assembly = new System.Reflection.Emit.PersistedAssemblyBuilder(new System.Reflection.AssemblyName(assemblyName), typeof(object).Assembly);
                System.Reflection.Emit.ModuleBuilder module = assembly.DefineDynamicModule(assemblyName);
                System.Reflection.Emit.TypeBuilder type = module.DefineType(typeName, System.Reflection.TypeAttributes.Public | System.Reflection.TypeAttributes.Class, typeof(MonoBehaviour));
                type.DefineField(fieldName, typeof(float), System.Reflection.FieldAttributes.Public);
                type.DefineDefaultConstructor(System.Reflection.MethodAttributes.Public);
                type.CreateType();
                assembly.Save(Path.Combine(modPath, assemblyName + ".dll"));
            }

            /// <summary>
            /// Boots a returning player (first mission beaten), accepts the mod warning and returns to the game from the
            /// mod manager's hub, which loads the mods; runs until the setup room is entered.
            /// </summary>
            public bool EnterSetupRoom()
            {
                if (!BootToTitle())
                {
                    return false;
                }
                PressSelectOnTitle();
                if (!Engine.RunUntil(() => ProgressionManager.Instance.Initialized, 600))
                {
                    return false;
                }
                RecordUnlockStepsDone(true);
                ModWarningScreen warning = WaitForScreen<ModWarningScreen>(900);
                ModManagerMainMenuScreen hub = warning == null ? null : Press<ModManagerMainMenuScreen>(warning.EnableModsButton, 900);
                if (hub == null)
                {
                    return false;
                }
                hub.ReturnToGameButton.HandleInteract();
                return Engine.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.SetupState != null && SceneManager.Instance.CurrentState == SceneManager.State.Setup, 1800);
            }

            public void Dispose()
            {
                ModManager.MOD_PATH = oldModPath;
                // The binder's place is kept for the process; a mod's table of contents is gone with the mod.
                SetupState.LastBombBinderTOCIndex = 0;
                SetupState.LastBombBinderTOCPage = 0;
                GameplayState.GameplayRoomPrefabOverride = null;
                Engine.Reset();
            }
        }

        /// <summary>
        /// From the setup room through the mods brochure to the mod manager, where the mod of that title is switched
        /// on or off, and back to the game (the mods are loaded or unloaded on the way); runs until the setup room.
        /// </summary>
        public static bool ToggleModFromSetupRoom(string title)
        {
            SceneManager.Instance.SetupState.Room.GetComponent<SetupRoom>().ModManagerHoldable.GetComponent<Selectable>().HandleInteract();
            ModManagerMainMenuScreen hub = WaitForScreen<ModManagerMainMenuScreen>(900);
            ManageModsScreen list = hub == null ? null : Press<ManageModsScreen>(hub.ManageModsButton);
            if (list == null)
            {
                return false;
            }
            list.GetComponentsInChildren<ManageModEntry>().Single(e => e.Title.text == title).ToggleButton.HandleInteract();
            Press<ModManagerMainMenuScreen>(list.BackButton).ReturnToGameButton.HandleInteract();
            Engine.Run(2);
            return Engine.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.SetupState != null && SceneManager.Instance.CurrentState == SceneManager.State.Setup, 1800);
        }

        /// <summary>A bundle's GameObject: its name, components (a "type" and field values each) and children.</summary>
        public static object ModObject(string name, object[] components, params object[] children)
        {
            return new { name = name, components = components, children = children };
        }

        /// <summary>A solvable mod module, selectable on a bomb face, with the mod kit's helpers a module script uses.</summary>
        public static object ModModule(string moduleType, string displayName)
        {
            return ModObject(moduleType, new object[]
            {
                new { type = "KMBombModule", ModuleType = moduleType, ModuleDisplayName = displayName },
                new { type = "KMSelectable" },
                new { type = "KMBombInfo" },
                new { type = "KMAudio" },
            });
        }

        public static object ModNeedyModule(string moduleType, string displayName, float countdown)
        {
            return ModObject(moduleType, new object[]
            {
                new { type = "KMNeedyModule", ModuleType = moduleType, ModuleDisplayName = displayName, CountdownTime = countdown },
                new { type = "KMSelectable" },
            });
        }

        /// <summary>
        /// A mod bomb casing: a front and a rear face of the anchors given (the first of each for the timer), a
        /// widget area, and a selectable on the casing and each face.
        /// </summary>
        public static object ModCasing(string name, int anchorsPerFace)
        {
            List<object> faces = new List<object>();
            foreach (string face in new[] { "Front", "Rear" })
            {
                string[] anchors = Enumerable.Range(0, anchorsPerFace).Select(i => name + "/" + face + "/Anchor" + i).ToArray();
                object[] anchorObjects = Enumerable.Range(0, anchorsPerFace).Select(i => ModObject("Anchor" + i, new object[0])).ToArray();
                faces.Add(ModObject(face, new object[]
                {
                    new { type = "KMBombFace", Anchors = anchors, TimerAnchors = new[] { anchors[0] } },
                    new { type = "KMSelectable", Parent = name },
                }, anchorObjects));
            }
            faces.Add(ModObject("Side", new object[0]));
            return ModObject(name, new object[]
            {
                new { type = "KMBomb", Faces = new[] { name + "/Front", name + "/Rear" }, WidgetAreas = new[] { name + "/Side" }, visualTransform = name },
                new { type = "KMSelectable", Children = new[] { name + "/Front", name + "/Rear" } },
            }, faces.ToArray());
        }

        /// <summary>A mod gameplay room: the player's, the bomb's and the dossier's places, and a shelf for a mod holdable.</summary>
        public static object ModGameplayRoom(string name)
        {
            return ModObject(name, new object[]
            {
                new
                {
                    type = "KMGameplayRoom", PlayerSpawnPosition = name + "/Player", BombSpawnPosition = name + "/Bomb", DossierSpawn = name + "/Dossier",
                    HoldableSpawnPoints = new[] { name + "/Shelf" },
                },
            }, ModObject("Player", new object[0]), ModObject("Bomb", new object[0]), ModObject("Dossier", new object[0]),
                ModObject("Shelf", new object[] { new { type = "HoldableSpawnPoint", HoldableTarget = name + "/Shelf/Target", SelectableIndexX = 0, SelectableIndexY = 3 } },
                    ModObject("Target", new object[] { new { type = "HoldableTarget" } })));
        }

        /// <summary>A mod's service object (kept in the scene while the mod is enabled) with the mod kit's helpers.</summary>
        public static object ModService()
        {
            return ModObject("Service", new object[]
            {
                new { type = "KMService" },
                new { type = "KMBombInfo" },
                new { type = "KMGameCommands" },
                new { type = "KMGameInfo" },
                new { type = "KMGamepad" },
                new { type = "KMAudio" },
            });
        }

        /// <summary>The mod kit helper T of the loaded mods' service objects (the copies under the mod manager).</summary>
        public static T Service<T>() where T : Component
        {
            return ModManager.Instance.GetComponentsInChildren<T>().Single();
        }

        /// <summary>From the setup room: a mods-only freeplay round from the briefcase (3 modules at least), run until it has started.</summary>
        public static GameplayState StartModsOnlyFreeplay(int moduleCount, bool needy, int seed)
        {
            DefuseBot bot = MainBot();
            FreeplayDevice device = UnityEngine.Object.FindObjectOfType<FreeplayDevice>();
            RunMainBot(bot, bot.PickupHoldable(device.GetComponent<FloatingHoldable>()));
            RunMainBot(bot, bot.ChangeToAndSelect(device.ModsOnly.GetComponent<Selectable>()));
            FreeplaySettings settings = new FreeplaySettings { ModuleCount = moduleCount, Time = 300f, HasNeedy = needy, OnlyMods = true };
            RunMainBot(bot, bot.StartMission(new TestMissionData { MissionID = FreeplayMissionGenerator.FREEPLAY_MISSION_ID, FreeplaySettings = settings, OverrideBombSeed = true, RequestedBombSeed = seed }));
            Engine.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.RoundStarted, 3000);
            return SceneManager.Instance.GameplayState;
        }

        /// <summary>Selects an entry of a page, entering the page first when the page itself is selected.</summary>
        public static bool SelectOnPage(DefuseBot bot, Selectable entry)
        {
            if (KTInputManager.Instance.SelectableManager.GetCurrentSelectable() == entry.Parent && !RunMainBot(bot, bot.Select()))
            {
                return false;
            }
            return RunMainBot(bot, bot.ChangeToAndSelect(entry));
        }

        /// <summary>A one-page PDF of the given width (points), which marks its page in a merged manual.</summary>
        public static void WritePdfPage(string file, double width)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (PdfSharp.Pdf.PdfDocument pdf = new PdfSharp.Pdf.PdfDocument())
            {
                pdf.AddPage().Width = PdfSharp.Drawing.XUnit.FromPoint(width);
                pdf.Save(file);
            }
        }

        public static double[] PageWidths(string file)
        {
            using (PdfSharp.Pdf.PdfDocument pdf = PdfSharp.Pdf.IO.PdfReader.Open(file, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
            {
                return pdf.Pages.Cast<PdfSharp.Pdf.PdfPage>().Select(p => Math.Round(p.Width.Point)).ToArray();
            }
        }

        /// <summary>The bomb's modules of a mod kit type (the copies on the bomb).</summary>
        public static List<T> OnBomb<T>(Bomb bomb) where T : Component
        {
            return bomb.BombComponents.Select(c => c.GetComponent<T>()).Where(c => c != null).ToList();
        }
    }
}
