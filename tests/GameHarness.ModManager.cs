// Test helpers for the mod manager scene: mods folders, the Steam stand-in's Workshop store, entering the scene from the title.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.Scripts.Mods.Screens;
using EngineStandIn;
using Newtonsoft.Json;
using Player;
using UnityEngine;

namespace Tests
{
    public static partial class GameHarness
    {
        /// <summary>
        /// A new world whose local mods folder is inside its data folder, with the mod manager scene registered and
        /// the Steam stand-in running over a store folder when asked; Dispose puts the process-wide settings back.
        /// </summary>
        public sealed class ModWorld : IDisposable
        {
            private readonly string oldModPath;

            public string Dir { get; private set; }

            public string ModsDir { get; private set; }

            public string StoreDir { get; private set; }

            public ModWorld(bool steam = false, string dir = null)
            {
                Dir = NewWorld(dir);
                Scenes.RegisterModManager();
                MarkScenes("mainScene");
                oldModPath = ModManager.MOD_PATH;
                ModsDir = Path.Combine(Dir, "mods");
                Directory.CreateDirectory(ModsDir);
                ModManager.MOD_PATH = ModsDir;
                StoreDir = Path.Combine(Dir, "workshop");
                if (steam)
                {
                    Environment.SetEnvironmentVariable("STEAM_STANDIN_RUNNING", "1");
                    Environment.SetEnvironmentVariable("STEAM_STANDIN_WORKSHOP", StoreDir);
                    // A mod found at the title leads there to the mod manager.
                    AddMod("LocalMod", "Local mod");
                }
            }

            /// <summary>A local mod folder with its modInfo.json (or the given text in it).</summary>
            public string AddMod(string folder, string title, string rawInfo = null)
            {
                string path = Path.Combine(ModsDir, folder);
                Directory.CreateDirectory(path);
                string info = rawInfo ?? JsonConvert.SerializeObject(new Dictionary<string, object>
                {
                    { "id", folder }, { "title", title }, { "author", "Tester" }, { "description", "About " + title },
                    { "version", "1.0" },
                });
                File.WriteAllText(Path.Combine(path, "modInfo.json"), info);
                return path;
            }

            /// <summary>A Workshop item in the store folder; installed items have a content folder with a modInfo.json (naming the item or not).</summary>
            public void AddItem(ulong id, string title, string[] tags = null, uint votesUp = 0, ulong[] children = null,
                bool collection = false, bool installed = false, int preview = 0, bool steamInfo = true)
            {
                string folder = Path.Combine(StoreDir, id.ToString());
                Directory.CreateDirectory(folder);
                if (preview > 0)
                {
                    File.WriteAllBytes(Path.Combine(folder, "preview.png"), new Texture2D(preview, preview).EncodeToPNG());
                }
                File.WriteAllText(Path.Combine(folder, "item.json"), JsonConvert.SerializeObject(new Dictionary<string, object>
                {
                    { "id", id }, { "title", title }, { "description", "About " + title }, { "tags", tags ?? new string[0] },
                    { "owner", 76561197960265729UL }, { "votes_up", votesUp }, { "children", children ?? new ulong[0] },
                    { "collection", collection }, { "preview", preview > 0 ? "preview.png" : null }, { "time_created", 1500000000 + (long)id }, { "time_updated", 1500000000 + (long)id },
                }));
                if (installed)
                {
                    string content = InstallFolder(id);
                    Directory.CreateDirectory(content);
                    Dictionary<string, object> info = new Dictionary<string, object> { { "id", "item" + id }, { "title", title } };
                    if (steamInfo)
                    {
                        info["steamInfo"] = new Dictionary<string, object> { { "publishedFileID", id } };
                    }
                    File.WriteAllText(Path.Combine(content, "modInfo.json"), JsonConvert.SerializeObject(info));
                }
            }

            /// <summary>Where the platform installs an item: a folder named by its ID.</summary>
            public string InstallFolder(ulong id)
            {
                return Path.Combine(StoreDir, "content", id.ToString());
            }

            public void Dispose()
            {
                ModManager.MOD_PATH = oldModPath;
                Environment.SetEnvironmentVariable("STEAM_STANDIN_RUNNING", null);
                Environment.SetEnvironmentVariable("STEAM_STANDIN_WORKSHOP", null);
                Engine.Reset();
            }
        }

        /// <summary>A blank PDF of the given pages.</summary>
        public static void WritePdf(string file, int pages)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (PdfSharp.Pdf.PdfDocument pdf = new PdfSharp.Pdf.PdfDocument())
            {
                for (int i = 0; i < pages; i++)
                {
                    pdf.AddPage();
                }
                pdf.Save(file);
            }
        }

        public static int PdfPages(string file)
        {
            using (PdfSharp.Pdf.PdfDocument pdf = PdfSharp.Pdf.IO.PdfReader.Open(file, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
            {
                return pdf.PageCount;
            }
        }

        /// <summary>Boots, passes the title (mods found, so the mod manager scene loads) and waits for its first screen.</summary>
        public static T EnterModManager<T>() where T : MenuScreen
        {
            if (!BootToTitle())
            {
                return null;
            }
            PressSelectOnTitle();
            return WaitForScreen<T>(900);
        }

        /// <summary>Presses a button as the input manager does on a select press, then runs frames until a T takes input.</summary>
        public static T Press<T>(Selectable button, int maxFrames = 300) where T : MenuScreen
        {
            button.HandleInteract();
            return WaitForScreen<T>(maxFrames);
        }

        /// <summary>The term that a screen's text shows.</summary>
        public static string Term(Component text)
        {
            return Localization.GetTerm(text.gameObject);
        }

        public static string Param(Component text, string name)
        {
            I2.Loc.LocalizationParamsManager p = text.GetComponent<I2.Loc.LocalizationParamsManager>();
            return p == null ? null : p.GetParameterValue(name);
        }

        public static ModManagerScreenManager ModScreens
        {
            get { return ModManagerScreenManager.Instance; }
        }
    }
}
