// Tests of mods' content: mod folders with a bundle file, loaded through the mod manager into the setup room and a round.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Missions;
using Assets.Scripts.Mods;
using Assets.Scripts.Records;
using EngineStandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds its own world inside a using block, so the world and any log capture are
    /// disposed when the test ends, even when an assertion throws. The order is always the same:
    /// add mods, enter the setup room, and only then query the mod manager or start a round.
    /// </summary>
    public class ModContentTests
    {
        #region Loading mods

        /// <summary>
        /// Adds one mod with a plain module and starts a mods-only freeplay round. It checks that
        /// every bomb module comes from the mod, that a strike is recorded under the module's
        /// display name, and that passing all modules solves the bomb without logging any error.
        /// </summary>
        [Fact]
        public void AModsModuleIsOnAModsOnlyFreeplayBombAndItsPassAndStrikeReachTheBomb()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                world.AddMod("ButtonMod", new[] { GameHarness.ModModule("buttonMod", "Button Mod") });
                // EnterSetupRoom loads the mods; every later query of the mod manager depends on
                // it returning true.
                Assert.True(world.EnterSetupRoom());

                GameplayState state = GameHarness.StartModsOnlyFreeplay(3, false, 5);

                List<KMBombModule> modules = GameHarness.OnBomb<KMBombModule>(state.Bomb);
                Assert.Equal(3, modules.Count);
                // The mod brings only one module type, so all three modules, one per requested
                // module, must be of that type.
                Assert.All(modules, m => Assert.Equal("buttonMod", m.ModuleType));
                Assert.Equal("ButtonMod", modules[0].GetComponent<ModSource>().ModName);
                modules[0].HandleStrike();
                // HandleStrike on the mod's module must count against the bomb itself, taking it
                // from zero to one strike.
                Assert.Equal(1, state.Bomb.NumStrikes);
                // The Strikes list can hold null entries, so Single filters them out and then
                // requires exactly one real strike.
                StrikeSource strike = RecordManager.Instance.GetCurrentRecord().Strikes.Single(s => s != null);
                Assert.Equal(ComponentTypeEnum.Mod, strike.ComponentType);
                Assert.Equal("Button Mod", strike.ComponentName);
                modules.ForEach(m => m.HandlePass());
                // Assert.True fails if RunUntil gives up before the bomb reports itself solved.
                Assert.True(Engine.RunUntil(() => state.Bomb.IsSolved(), 300));
                Assert.Empty(log.Errors);
            }
        }

        /// <summary>
        /// Declares a module with a child Button object, wires the button as the mod's script
        /// would, and presses it through the game's own Selectable. The press must reach OnInteract
        /// and solve the module.
        /// </summary>
        [Fact]
        public void APressOnAModModulesButtonReachesTheModsScript()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                // The module's KMSelectable names its child by the path "pressMe/Button", and the
                // child names "pressMe" as its parent, so both sides of the link are declared in
                // the bundle.
                world.AddMod("ButtonMod", new[]
                {
                    GameHarness.ModObject("pressMe", new object[]
                    {
                        new { type = "KMBombModule", ModuleType = "pressMe", ModuleDisplayName = "Press Me" },
                        new { type = "KMSelectable", Children = new[] { "pressMe/Button" } },
                    }, GameHarness.ModObject("Button", new object[] { new { type = "KMSelectable", Parent = "pressMe" } })),
                });
                Assert.True(world.EnterSetupRoom());
                GameplayState state = GameHarness.StartModsOnlyFreeplay(3, false, 5);
                KMBombModule module = GameHarness.OnBomb<KMBombModule>(state.Bomb)[0];
                // Single fails unless exactly one child was linked from the declared path.
                KMSelectable button = module.GetComponent<KMSelectable>().Children.Single();
                // The mod's script: the button solves its module.
                button.OnInteract = () =>
                {
                    module.HandlePass();
                    return false;
                };

                Selectable pressed = button.GetComponent<Selectable>();
                // The game-side Selectable of the button must have the module's Selectable as its
                // parent, which shows the declared link became part of the game's selection tree.
                Assert.Same(module.GetComponent<Selectable>(), pressed.Parent);
                // The press goes through the game's Selectable rather than calling OnInteract
                // directly; the assertions after it fail if the press never reaches the handler
                // set above.
                pressed.HandleInteract();

                Assert.True(module.GetComponent<BombComponent>().IsSolved);
                // Only the pressed module counts as solved, so one of the three.
                Assert.Equal(1, state.Bomb.GetSolvedComponentCount());
            }
        }

        /// <summary>
        /// The bundle sets Speed to 2.5 on a script type that exists only in the mod's own
        /// assembly. The value must land on an instance whose type was loaded from that assembly.
        /// </summary>
        [Fact]
        public void AModulesScriptFromTheModsOwnAssemblyKeepsItsValuesOnTheBomb()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                // AddMod returns the mod's folder, which AddModAssembly needs in order to place
                // the assembly beside the bundle. Both calls must come before EnterSetupRoom,
                // which loads the mod.
                string path = world.AddMod("SpinMod", new[]
                {
                    GameHarness.ModObject("spinner", new object[]
                    {
                        new { type = "KMBombModule", ModuleType = "spinner", ModuleDisplayName = "Spinner" },
                        new { type = "KMSelectable" },
                        new { type = "SpinMod.Spinner", Speed = 2.5f },
                    }),
                });
                world.AddModAssembly(path, "SpinMod", "SpinMod.Spinner", "Speed");
                Assert.True(world.EnterSetupRoom());

                GameplayState state = GameHarness.StartModsOnlyFreeplay(3, false, 5);

                // The script is matched by its full type name because the type is not known at
                // compile time here; Single fails on zero or several such scripts.
                Component script = GameHarness.OnBomb<KMBombModule>(state.Bomb)[0].GetComponents<MonoBehaviour>().Single(c => c.GetType().FullName == "SpinMod.Spinner");
                Assert.Equal("SpinMod", script.GetType().Assembly.GetName().Name);
                // The field is read by reflection, and the boxed 2.5f compares equal to the boxed
                // float that is read back.
                Assert.Equal(2.5f, script.GetType().GetField("Speed").GetValue(script));
            }
        }

        /// <summary>
        /// The needy module's three callbacks record events in order. The expected list start,
        /// stop, start, expired, stop shows that a pass ends the first countdown, and that the
        /// second countdown runs out and then stops.
        /// </summary>
        [Fact]
        public void ANeedyModModuleIsToldWhenItsCountdownStartsStopsAndRunsOut()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                world.AddMod("NeedyMod", new[] { GameHarness.ModModule("buttonMod", "Button Mod"), GameHarness.ModNeedyModule("needyMod", "Needy Mod", 10f) });
                Assert.True(world.EnterSetupRoom());
                GameplayState state = GameHarness.StartModsOnlyFreeplay(3, true, 5);
                // Single requires exactly one needy module on the bomb.
                KMNeedyModule needy = GameHarness.OnBomb<KMNeedyModule>(state.Bomb).Single();
                List<string> told = new List<string>();
                // The handlers are attached before the engine runs on, so the first activation
                // cannot be missed.
                needy.OnNeedyActivation = () => told.Add("start");
                needy.OnNeedyDeactivation = () => told.Add("stop");
                needy.OnTimerExpired = () => told.Add("expired");

                Assert.True(Engine.RunUntil(() => told.Contains("start"), 60 * 300));
                // The next assertion runs with no engine step in between, yet it already sees
                // "stop", so a pass deactivates the module at once.
                needy.HandlePass();
                Assert.Equal(new[] { "start", "stop" }, told);
                // A count of 3 means the second countdown has started; this time nothing passes
                // the module.
                Assert.True(Engine.RunUntil(() => told.Count == 3, 60 * 300));
                // The second countdown is left to run out.
                Assert.True(Engine.RunUntil(() => told.Contains("expired"), 60 * 20));

                // After expiring, the module still reports "stop", which makes five entries in
                // all.
                Assert.Equal(new[] { "start", "stop", "start", "expired", "stop" }, told);
                // A mod's needy module gets the NeedyMod component type, not Mod.
                Assert.Equal(ComponentTypeEnum.NeedyMod, needy.GetComponent<BombComponent>().ComponentType);
            }
        }

        /// <summary>
        /// Toggling a mod off from the setup room must remove its module and its mission from the
        /// mod manager, and toggling it back on must restore both.
        /// </summary>
        [Fact]
        public void ADisabledModsContentLeavesTheGameAndComesBackWhenItIsEnabledAgain()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                // The third argument adds a KMMission asset next to the mod's game objects.
                world.AddMod("ButtonMod", new[] { GameHarness.ModModule("buttonMod", "Button Mod") }, new object[] { new { type = "KMMission", name = "MyMission", ID = "m1" } });
                Assert.True(world.EnterSetupRoom());
                // Kept so the module seen after re-enabling can be compared by reference.
                BombComponent module = ModManager.Instance.GetSolvableBombModules().Single();

                // Each toggle must return true; the identical second call turns the mod back on.
                Assert.True(GameHarness.ToggleModFromSetupRoom("Mod ButtonMod"));

                Assert.Empty(ModManager.Instance.GetSolvableBombModules());
                Assert.Empty(ModManager.Instance.ModMissions);
                Assert.True(GameHarness.ToggleModFromSetupRoom("Mod ButtonMod"));
                // Enabled again, the mod's content comes back as it was loaded, not read again.
                Assert.Same(module, ModManager.Instance.GetSolvableBombModules().Single());
                // The mission returns as well, as the one and only mod mission.
                Assert.Single(ModManager.Instance.ModMissions);
            }
        }

        /// <summary>
        /// A KMSoundOverride for the Strike effect fills the game's "strike" sound group with the
        /// mod's two clips, and disabling the mod brings the game's own group back.
        /// </summary>
        [Fact]
        public void AModsSoundOverrideReplacesTheGamesSoundUntilTheModIsDisabled()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                world.AddMod("SoundMod", new[]
                {
                    GameHarness.ModObject("Override", new object[] { new { type = "KMSoundOverride", OverrideEffect = "Strike", AudioClip = "boom", AdditionalVariants = new[] { "bang" } } }),
                }, audioClips: new[] { "boom", "bang" });
                // Evaluated afresh on each call. A variation with no clip maps to null, so a group
                // whose variations all lack a clip reduces to a single null after Distinct.
                Func<string[]> strikeClips = () => DarkTonic.MasterAudio.MasterAudio.GrabGroup("strike").groupVariations.Select(v => v.VarAudio.clip == null ? null : v.VarAudio.clip.name).ToArray();
                Assert.True(world.EnterSetupRoom());

                // Both the main clip and the additional variant are in the group; Distinct hides
                // how many variations each clip received.
                Assert.Equal(new[] { "boom", "bang" }, strikeClips().Distinct());
                Assert.True(GameHarness.ToggleModFromSetupRoom("Mod SoundMod"));
                // The player's own group again: its clip blank (each clip rebuilt as a variation of weight 10).
                Assert.Equal(new string[] { null }, strikeClips().Distinct());
            }
        }

        /// <summary>
        /// Two mods declare the same module type. After loading, only one module of that type is
        /// available, and a duplicate warning is logged.
        /// </summary>
        [Fact]
        public void OfTwoModsWithOneModuleTypeOnlyTheFirstLoadedIsKept()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog(log4net.Core.Level.Warn))
            {
                world.AddMod("A", new[] { GameHarness.ModModule("sameType", "First") });
                world.AddMod("B", new[] { GameHarness.ModModule("sameType", "Second") });
                Assert.True(world.EnterSetupRoom());

                Assert.Single(ModManager.Instance.GetSolvableBombModules());
                Assert.Contains(log.Messages, m => m.Contains("Duplicate mod module with ID \"sameType\" found! Skipping."));
            }
        }

        /// <summary>
        /// Two mods ship the same settings object and a default modSettings.json. "Kept" already
        /// has a player copy under Modsettings and "Fresh" does not, so the test can see which file
        /// each one reads.
        /// </summary>
        [Fact]
        public void AModsSettingsAreCopiedForThePlayerOnceAndReadFromTheCopy()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                object[] settingsObject = { GameHarness.ModObject("Settings", new object[] { new { type = "KMService" }, new { type = "KMModSettings" } }) };
                // The default settings file is written into the mod folder returned by AddMod,
                // before anything is loaded.
                File.WriteAllText(Path.Combine(world.AddMod("Fresh", settingsObject), "modSettings.json"), "{\"speed\": 1}");
                File.WriteAllText(Path.Combine(world.AddMod("Kept", settingsObject), "modSettings.json"), "{\"speed\": 1}");
                string userFolder = Path.Combine(world.Dir, "Modsettings");
                Directory.CreateDirectory(userFolder);
                // The player copy is named after the mod plus "-settings.txt". Its speed of 9
                // differs from the default 1, so a read of the wrong file shows.
                File.WriteAllText(Path.Combine(userFolder, "Kept-settings.txt"), "{\"speed\": 9}");
                Assert.True(world.EnterSetupRoom());

                KMModSettings[] settings = ModManager.Instance.GetComponentsInChildren<KMModSettings>();
                KMModSettings fresh = settings.Single(k => k.GetComponent<ModSource>().ModName == "Fresh");
                KMModSettings kept = settings.Single(k => k.GetComponent<ModSource>().ModName == "Kept");
                // With no player copy present, loading writes one that holds the default text
                // unchanged.
                Assert.Equal("{\"speed\": 1}", File.ReadAllText(Path.Combine(userFolder, "Fresh-settings.txt")));
                Assert.Equal("{\"speed\": 1}", fresh.Settings);
                // Kept reads 9, not the default 1, so an existing player copy is not overwritten
                // by the default.
                Assert.Equal("{\"speed\": 9}", kept.Settings);
                // After the write, RefreshSettings makes Settings read 2, so SettingsPath is the
                // file that Settings is read from.
                File.WriteAllText(fresh.SettingsPath, "{\"speed\": 2}");
                fresh.RefreshSettings();
                Assert.Equal("{\"speed\": 2}", fresh.Settings);
            }
        }

        /// <summary>
        /// One mod has a dll holding plain text, and another folder has a bundle but no info file.
        /// Both must still load their modules: the bad assembly is logged as an error, and the
        /// missing info leaves a placeholder author.
        /// </summary>
        [Fact]
        public void AModWithAnUnloadableAssemblyOrNoInfoFileStillBringsItsBundle()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                // Broken.dll holds text instead of an assembly, so loading it has to fail.
                File.WriteAllText(Path.Combine(world.AddMod("Broken", new[] { GameHarness.ModModule("brokenModule", "Broken") }), "Broken.dll"), "not an assembly");
                // Nameless is made directly under ModsDir instead of through AddMod, so it gets a
                // content.bundle and no modInfo.json.
                string nameless = Path.Combine(world.ModsDir, "Nameless");
                Directory.CreateDirectory(nameless);
                // The bundle is JSON with a gameObjects array holding one module.
                File.WriteAllText(Path.Combine(nameless, "content.bundle"), Newtonsoft.Json.JsonConvert.SerializeObject(new { gameObjects = new[] { GameHarness.ModModule("namelessModule", "Nameless") } }));
                Assert.True(world.EnterSetupRoom());

                // Contains allows other errors as long as the failed assembly load is among them.
                Assert.Contains(log.Errors, e => e.Contains("Load of settings and assemblies for mod"));
                List<BombComponent> modules = ModManager.Instance.GetSolvableBombModules();
                // The names are sorted so the check does not depend on load order; both appear, so
                // neither failure dropped its bundle.
                Assert.Equal(new[] { "Broken", "Nameless" }, modules.Select(m => m.GetComponent<ModSource>().ModName).OrderBy(n => n).ToArray());
                // InstalledModInfos is keyed by folder path. A folder with no info file still gets
                // an entry, with this text as its Author.
                Assert.Equal("Error parsing modInfo.json", ModManager.Instance.InstalledModInfos[nameless].Author);
            }
        }

        /// <summary>
        /// Puts a one-page PDF into each of the mod's Modules, NeedyModules and Appendix manual
        /// folders, then checks where those pages land in the full manual and in the mods-only
        /// manual.
        /// </summary>
        [Fact]
        public void TheManualTakesTheModsModulePagesBeforeTheTrioItsNeedyPagesBeforeTheNeedyModulesAndItsAppendixLast()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                string mod = world.AddMod("ManualMod", new[] { GameHarness.ModModule("buttonMod", "Button Mod") });
                // The widths 101, 102 and 103 tag the three pages so they can be found in the
                // merged PDFs by width alone.
                GameHarness.WritePdfPage(Path.Combine(mod, "Manual", "Modules", "Button Mod.pdf"), 101);
                GameHarness.WritePdfPage(Path.Combine(mod, "Manual", "NeedyModules", "Needy.pdf"), 102);
                GameHarness.WritePdfPage(Path.Combine(mod, "Manual", "Appendix", "Appendix.pdf"), 103);
                Assert.True(world.EnterSetupRoom());

                double[] manual = GameHarness.PageWidths(Path.Combine(world.Dir, "Manual", "Manual.pdf"));
                Assert.Equal(26, manual.Length);
                // Of 26 pages, the mod's pages sit at indexes 16, 21 and 25. Index 25 is the last
                // one, so the appendix page ends the manual.
                Assert.Equal(new[] { 16, 21, 25 }, Enumerable.Range(0, manual.Length).Where(i => manual[i] > 100 && manual[i] < 104).ToArray());
                // Read by width, their order is module page, then needy page, then appendix.
                Assert.Equal(new[] { 101.0, 102.0, 103.0 }, manual.Where(w => w > 100 && w < 104).ToArray());
                // The mods-only manual holds just these three pages, in the same order.
                Assert.Equal(new[] { 101.0, 102.0, 103.0 }, GameHarness.PageWidths(Path.Combine(world.Dir, "Manual", "ModsOnlyManual.pdf")));
            }
        }

        #endregion

        #region The mod kit

        /// <summary>
        /// Starts a round, strikes one module and passes another, then checks each KMBombInfo
        /// answer against the bomb itself. Finally it solves the rest and waits for OnBombSolved.
        /// </summary>
        [Fact]
        public void KMBombInfoAnswersAboutTheBombInPlay()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                world.AddMod("ButtonMod", new[] { GameHarness.ModModule("buttonMod", "Button Mod") });
                Assert.True(world.EnterSetupRoom());
                GameplayState state = GameHarness.StartModsOnlyFreeplay(3, false, 5);
                List<KMBombModule> modules = GameHarness.OnBomb<KMBombModule>(state.Bomb);
                // KMBombInfo sits on the module's own object.
                KMBombInfo info = modules[0].GetComponent<KMBombInfo>();
                bool solved = false;
                // Attached before any module passes, so the solve event cannot fire unseen.
                info.OnBombSolved = () => solved = true;

                modules[0].HandleStrike();
                modules[1].HandlePass();

                Assert.True(info.IsBombPresent());
                // Exact float equality needs the timer to stay still between the two reads, and no
                // engine step runs between these lines.
                Assert.Equal(state.Bomb.GetTimer().TimeRemaining, info.GetTime());
                // The formatted text is compared with the timer's own formatting of the same
                // value, with true as the second argument.
                Assert.Equal(state.Bomb.GetTimer().GetFormattedTime(info.GetTime(), true), info.GetFormattedTime());
                Assert.Equal(1, info.GetStrikes());
                // There is one name per module, duplicates included: three modules of one type
                // give the same display name three times.
                Assert.Equal(new[] { "Button Mod", "Button Mod", "Button Mod" }, info.GetModuleNames());
                Assert.Equal(3, info.GetSolvableModuleNames().Count);
                // Only module 1 has passed; module 0 only struck, and a strike does not solve it.
                Assert.Equal(new[] { "Button Mod" }, info.GetSolvedModuleNames());
                // The battery query returns one JSON string per answering widget. The numbatteries
                // values summed over all responses must equal the bomb's total battery count.
                List<string> batteries = info.WidgetQueryResponsesHandler(KMBombInfo.QUERYKEY_GET_BATTERIES, null);
                Assert.Equal(WidgetHelpers.GetTotalBatteries(state.Bomb.WidgetManager), batteries.Sum(b => (int)Newtonsoft.Json.Linq.JObject.Parse(b)["numbatteries"]));
                // Modules 0 and 2 are the two still unsolved; passing them completes all three, so
                // OnBombSolved should fire.
                modules[0].HandlePass();
                modules[2].HandlePass();
                Assert.True(Engine.RunUntil(() => solved, 300));
            }
        }

        /// <summary>
        /// Adds a KMWidget object to the mod. The stickers on the bomb answer a custom "sticker"
        /// query through OnQueryRequest, and KMBombInfo gathers their answers.
        /// </summary>
        [Fact]
        public void AModWidgetOnTheBombAnswersTheEdgeworkQueriesOfItsMod()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                world.AddMod("WidgetMod", new[] { GameHarness.ModModule("buttonMod", "Button Mod"), GameHarness.ModObject("Sticker", new object[] { new { type = "KMWidget" } }) });
                Assert.True(world.EnterSetupRoom());
                GameplayState state = GameHarness.StartModsOnlyFreeplay(3, false, 5);
                ModWidget[] stickers = state.Bomb.GetComponentsInChildren<ModWidget>();
                // The number of stickers is not fixed, so the expected list is built from
                // stickers.Length.
                Assert.NotEmpty(stickers);
                // The mod's script: each sticker answers its own query.
                foreach (ModWidget sticker in stickers)
                {
                    // Every other key gets null from this handler.
                    sticker.GetComponent<KMWidget>().OnQueryRequest = (key, info) => key == "sticker" ? "{\"colour\":\"red\"}" : null;
                }

                KMBombInfo info = GameHarness.OnBomb<KMBombInfo>(state.Bomb)[0];

                // Equality with exactly one red answer per sticker means no other widget on the
                // bomb adds a response for this key.
                Assert.Equal(Enumerable.Repeat("{\"colour\":\"red\"}", stickers.Length), info.WidgetQueryResponsesHandler("sticker", null));
            }
        }

        /// <summary>
        /// In the setup room with no round started, the KMBombInfo reached through a mod service
        /// answers false, zero and empty.
        /// </summary>
        [Fact]
        public void WithNoBombKMBombInfoAnswersZeroAndEmpty()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                world.AddMod("ServiceMod", new[] { GameHarness.ModService() });
                Assert.True(world.EnterSetupRoom());

                KMBombInfo info = GameHarness.Service<KMBombInfo>();

                Assert.False(info.IsBombPresent());
                Assert.Equal(0f, info.GetTime());
                // The answer is an empty string, not a formatted zero.
                Assert.Equal(string.Empty, info.GetFormattedTime());
                Assert.Equal(0, info.GetStrikes());
                Assert.Empty(info.GetModuleNames());
                Assert.Empty(info.GetSolvedModuleNames());
                // The battery query gives an empty list here, not null.
                Assert.Empty(info.WidgetQueryResponsesHandler(KMBombInfo.QUERYKEY_GET_BATTERIES, null));
            }
        }

        /// <summary>
        /// Starts the game's own mission "firsttime" with seed "7" through KMGameCommands, then
        /// causes a strike through the same kind of service and checks the bomb list.
        /// </summary>
        [Fact]
        public void KMGameCommandsStartAMissionAndCauseAStrike()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                world.AddMod("ServiceMod", new[] { GameHarness.ModService() });
                Assert.True(world.EnterSetupRoom());
                KMGameCommands commands = GameHarness.Service<KMGameCommands>();

                // The seed is passed as text and parsed, so "7" must arrive as a Bomb.Seed of 7.
                commands.StartMission("firsttime", "7");

                // StartMission only sets the change of scene in motion, so the round is polled
                // for. Each link is null-checked while the scene manager and the gameplay state
                // come into being.
                Assert.True(Engine.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.RoundStarted, 3000));
                Bomb bomb = SceneManager.Instance.GameplayState.Bomb;
                Assert.Equal("firsttime", SceneManager.Instance.GameplayState.Mission.name);
                Assert.Equal(7, bomb.Seed);
                // Fetched again after the round has started, so the strike goes through the
                // service found in the gameplay scene.
                commands = GameHarness.Service<KMGameCommands>();
                commands.CauseStrike("Mod rule");
                Assert.Equal(1, bomb.NumStrikes);
                // The text given to CauseStrike becomes the recorded strike's ComponentName, with
                // Mod as its type.
                StrikeSource strike = RecordManager.Instance.GetCurrentRecord().Strikes.Single(s => s != null);
                Assert.Equal("Mod rule", strike.ComponentName);
                Assert.Equal(ComponentTypeEnum.Mod, strike.ComponentType);
                KMBomb kmBomb = commands.GetBombs().Single();
                // GetBombs hands back the round's bomb object itself: the same GameObject.
                Assert.Same(bomb.gameObject, kmBomb.gameObject);
            }
        }

        /// <summary>
        /// A KMMission built in code rather than shipped in the bundle is started with seed "11".
        /// It must run under the custom mission id, with its own pool and time.
        /// </summary>
        [Fact]
        public void KMGameCommandsStartAMissionTheModMakes()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                world.AddMod("ServiceMod", new[] { GameHarness.ModService(), GameHarness.ModModule("buttonMod", "Button Mod") });
                Assert.True(world.EnterSetupRoom());
                KMMission mission = ScriptableObject.CreateInstance<KMMission>();
                mission.ID = "made";
                mission.GeneratorSetting.TimeLimit = 90;
                // One pool of three buttonMod modules and a 90 time limit describe the whole bomb.
                mission.GeneratorSetting.ComponentPools.Add(new KMComponentPool { Count = 3, ModTypes = new List<string> { "buttonMod" } });

                GameHarness.Service<KMGameCommands>().StartMission(mission, "11");

                Assert.True(Engine.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.RoundStarted, 3000));
                GameplayState state = SceneManager.Instance.GameplayState;
                // The round's mission name is the fixed CUSTOM_MISSION_ID, not the KMMission's ID
                // "made".
                Assert.Equal(ModMission.CUSTOM_MISSION_ID, state.Mission.name);
                Assert.Equal(11, state.Bomb.Seed);
                Assert.Equal(3, GameHarness.OnBomb<KMBombModule>(state.Bomb).Count);
                // Precision 0 rounds both values to whole numbers, so a timer reading 89.6 still
                // passes, while 89.4 would round to 89 and fail.
                Assert.Equal(90f, state.Bomb.GetTimer().TimeRemaining, 0);
            }
        }

        /// <summary>
        /// Outside a round, CreateBomb gives null, GetBombs is empty and RemoveSolvedBomb returns
        /// false. A seed that is not a number throws at the StartMission call itself.
        /// </summary>
        [Fact]
        public void OutsideARoundKMGameCommandsMakeNoBombAndASeedMustBeANumber()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                world.AddMod("ServiceMod", new[] { GameHarness.ModService() });
                Assert.True(world.EnterSetupRoom());
                KMGameCommands commands = GameHarness.Service<KMGameCommands>();

                Assert.Null(commands.CreateBomb(null, new KMGeneratorSetting(), commands.gameObject, "1"));
                Assert.Empty(commands.GetBombs());
                Assert.False(commands.RemoveSolvedBomb(null));
                Assert.Throws<FormatException>(() => commands.StartMission("firsttime", "seven"));
            }
        }

        /// <summary>
        /// The state and lights handlers are attached before the round starts, so the changes into
        /// gameplay are recorded.
        /// </summary>
        [Fact]
        public void KMGameInfoTellsOfTheRoundAndListsTheModules()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                world.AddMod("ServiceMod", new[] { GameHarness.ModService(), GameHarness.ModModule("buttonMod", "Button Mod") });
                Assert.True(world.EnterSetupRoom());
                KMGameInfo info = GameHarness.Service<KMGameInfo>();
                List<KMGameInfo.State> states = new List<KMGameInfo.State>();
                List<bool> lights = new List<bool>();
                info.OnStateChange = states.Add;
                info.OnLightsChange = lights.Add;

                GameHarness.StartModsOnlyFreeplay(3, false, 5);

                Assert.Contains(KMGameInfo.State.Gameplay, states);
                Assert.Contains(true, lights);
                List<KMGameInfo.KMModuleInfo> modules = info.GetAvailableModuleInfo();
                // Exactly one listed module is a mod's; the game's own Wires and at least one game
                // needy module must be listed beside it.
                KMGameInfo.KMModuleInfo mod = modules.Single(m => m.IsMod);
                Assert.Equal("buttonMod", mod.ModuleId);
                Assert.Equal("Button Mod", mod.DisplayName);
                Assert.Contains(modules, m => !m.IsMod && m.ModuleType == ComponentTypeEnum.Wires && !m.IsNeedy);
                Assert.Contains(modules, m => !m.IsMod && m.IsNeedy);
                // With no mod casing loaded, the limits read 11 modules in all and 5 per face.
                Assert.Equal(11, info.GetMaximumBombModules());
                Assert.Equal(5, info.GetMaximumModulesFrontFace());
            }
        }

        /// <summary>
        /// The bot moves the selection left and then runs its select routine for 1. Meanwhile the
        /// gamepad is polled for button A on the default controller and on controller 3.
        /// </summary>
        [Fact]
        public void KMGamepadReadsThePlayersGamepad()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                world.AddMod("ServiceMod", new[] { GameHarness.ModService() });
                Assert.True(world.EnterSetupRoom());
                KMGamepad gamepad = GameHarness.Service<KMGamepad>();
                DefuseBot bot = GameHarness.MainBot();
                GameHarness.RunMainBot(bot, bot.ChangeSelectionLeft());
                bool down = false;
                bool up = false;
                bool otherController = false;

                GameHarness.RunBotRoutineFor(bot.Select(), 1f, () =>
                {
                    // Results are OR-ed, so a press or release seen on any poll stays recorded.
                    down |= gamepad.GetButtonDown(KMGamepad.ButtonEnum.A);
                    up |= gamepad.GetButtonUp(KMGamepad.ButtonEnum.A);
                    otherController |= gamepad.GetButtonDown(KMGamepad.ButtonEnum.A, 3);
                });

                Assert.True(down);
                Assert.True(up);
                // Controller 3 never sees the press.
                Assert.False(otherController);
                // Controller 3 has no stick input, so its axis reads 0.
                Assert.Equal(0f, gamepad.GetAxisValue(KMGamepad.AxisEnum.LX, 3));
            }
        }

        [Fact]
        public void KMAudioPlaysTheModsClipsAndTheGamesSounds()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog(log4net.Core.Level.Warn))
            {
                world.AddMod("AudioMod", new[] { GameHarness.ModService() }, audioClips: new[] { "beep" });
                Assert.True(world.EnterSetupRoom());
                KMAudio audio = GameHarness.Service<KMAudio>();
                // The mod's clip is placed in a sound group named from the mod name and the clip
                // name joined by an underscore.
                DarkTonic.MasterAudio.MasterAudioGroup group = DarkTonic.MasterAudio.MasterAudio.GrabGroup("AudioMod_beep");
                Assert.Equal("beep", group.GetComponentInChildren<AudioSource>().clip.name);

                // The only call with looping on; after it is stopped, the group must still hold a
                // source with loop set.
                KMAudio.KMAudioRef looping = audio.PlaySoundAtTransformWithRef("beep", audio.transform, true);
                audio.PlaySoundAtTransform("beep", audio.transform);
                KMAudio.KMAudioRef strike = audio.PlayGameSoundAtTransformWithRef(KMSoundOverride.SoundEffect.Strike, audio.transform);
                audio.PlayGameSoundAtTransform(KMSoundOverride.SoundEffect.CorrectChime, audio.transform);
                looping.StopSound();
                strike.StopSound();

                Assert.Contains(group.GetComponentsInChildren<AudioSource>(), s => s.loop);
                // Neither the mod's clip nor the game's sound effects led to a failed group
                // lookup.
                Assert.DoesNotContain(log.Messages, m => m.Contains("Could not locate Sound Group"));
                // A sound the mod did not ship plays nothing, and stopping it does nothing.
                audio.PlaySoundAtTransformWithRef("nosuch", audio.transform, true).StopSound();
            }
        }

        #endregion

        #region Bombs, rooms, holdables and missions

        /// <summary>
        /// A mod mission and its table of contents must show up in the binder, unlocked, with
        /// localized names. Picking it with the bot must start a round that has the mission's
        /// module count, time and strikes.
        /// </summary>
        [Fact]
        public void AModsMissionIsInItsBindersContentsAndStartsWithItsModule()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                world.AddMod("MissionMod", new[] { GameHarness.ModModule("buttonMod", "Button Mod") }, new object[]
                {
                    new
                    {
                        // Pool one gives two buttonMod modules. Pool two gives one module from
                        // ALL_SOLVABLE limited to mods, and this world's only mod module is
                        // buttonMod, so the bomb has three.
                        type = "KMMission", name = "MyMission", ID = "m1", DisplayName = "My mission", Description = "Two buttons",
                        GeneratorSetting = new
                        {
                            TimeLimit = 120, NumStrikes = 2,
                            ComponentPools = new object[]
                            {
                                new { Count = 2, ModTypes = new[] { "buttonMod" } },
                                new { Count = 1, SpecialComponentType = "ALL_SOLVABLE", AllowedSources = "Mods", ComponentTypes = (string[])null, ModTypes = (string[])null },
                            },
                        },
                    },
                    new
                    {
                        type = "KMMissionTableOfContents", name = "MyToc", Title = "My missions",
                        Sections = new object[] { new { Title = "First", MissionIDs = new[] { "m1" } } },
                    },
                });
                Assert.True(world.EnterSetupRoom());

                MissionTableOfContentsPageManager contents = UnityEngine.Object.FindObjectOfType<BombBinder>().MissionTableOfContentsPageManager;
                int tocIndex;
                int pageIndex;
                MissionTableOfContentsMissionEntry entry;
                // The binder id joins "mod", the mod name and the mission ID: MissionMod and m1
                // give mod_MissionMod_m1.
                Assert.True(contents.FindMissionInBinder("mod_MissionMod_m1", out tocIndex, out pageIndex, out entry));
                Assert.True(entry.IsUnlocked);
                // The display name and the table title become localized strings under "mod/" keys
                // built from the mod name.
                Assert.Equal("My mission", Localization.GetLocalizedString("mod/MissionMod_m1_DisplayName"));
                Assert.Equal("My missions", Localization.GetLocalizedString("mod/MissionMod_ToCName"));
                DefuseBot bot = GameHarness.MainBot();
                BombBinder binder = UnityEngine.Object.FindObjectOfType<BombBinder>();
                // The bot picks up the binder, opens the mod's table "mod_toc_MissionMod", selects
                // the entry and presses start; each step must succeed before the next.
                Assert.True(GameHarness.RunMainBot(bot, bot.PickupHoldable(binder.GetComponent<FloatingHoldable>())));
                Assert.True(GameHarness.SelectOnPage(bot, contents.GetToCEntry("mod_toc_MissionMod").Selectable));
                Assert.True(GameHarness.SelectOnPage(bot, entry.Selectable));
                Assert.True(GameHarness.RunMainBot(bot, bot.ChangeToAndSelect(binder.MissionDetailPage.StartButton)));
                Assert.True(Engine.RunUntil(() => SceneManager.Instance != null && SceneManager.Instance.GameplayState != null && SceneManager.Instance.GameplayState.RoundStarted, 3000));

                Bomb bomb = SceneManager.Instance.GameplayState.Bomb;
                Assert.Equal(3, GameHarness.OnBomb<KMBombModule>(bomb).Count);
                // TimeLimit 120 sets the timer, and NumStrikes 2 becomes NumStrikesToLose 2.
                Assert.Equal(120f, bomb.GetTimer().TimeRemaining, 0);
                Assert.Equal(2, bomb.NumStrikesToLose);
            }
        }

        /// <summary>
        /// A mod casing and a mod gameplay room are loaded, and the room is pointed at the casing.
        /// The next freeplay round must then use the casing as its bomb, holding 13 modules on its
        /// two faces.
        /// </summary>
        [Fact]
        public void AModsCasingSetByAModsRoomHoldsTheRoundsBomb()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                world.AddMod("CasingMod", new[] { GameHarness.ModModule("buttonMod", "Button Mod"), GameHarness.ModCasing("BigCasing", 8), GameHarness.ModGameplayRoom("Hangar"), GameHarness.ModService() });
                Assert.True(world.EnterSetupRoom());
                // The limits read 15 and 7 here, against 11 and 5 with no casing, so loading the
                // casing raises both at setup.
                Assert.Equal(15, GameHarness.Service<KMGameInfo>().GetMaximumBombModules());
                Assert.Equal(7, GameHarness.Service<KMGameInfo>().GetMaximumModulesFrontFace());

                // What the mod's own script does: its room, holding its casing, for the next rounds.
                ModGameplayRoom room = (ModGameplayRoom)ModManager.Instance.GetGameplayRooms().Single();
                // Both overrides are set before the round starts. GameplayRoomPrefabOverride is
                // set on the GameplayState type, not on a state object, so it applies to rounds
                // started after it.
                room.BombPrefabOverride = ModManager.Instance.GetBombs().Single().gameObject;
                GameplayState.GameplayRoomPrefabOverride = room.gameObject;
                GameplayState state = GameHarness.StartModsOnlyFreeplay(13, false, 9);

                Assert.IsType<ModBomb>(state.Bomb);
                // The round's bomb is a clone of the BigCasing prefab.
                Assert.Equal("BigCasing(Clone)", state.Bomb.name);
                Assert.Equal(13, GameHarness.OnBomb<KMBombModule>(state.Bomb).Count);
                Assert.Equal(2, state.Bomb.Faces.Count);
                Assert.Empty(log.Errors);
            }
        }

        /// <summary>
        /// A mod setup room names its spawn places by path under Lounge. Instantiating it must put
        /// the game's props at those places and switch to the mod quality level.
        /// </summary>
        [Fact]
        public void AModsSetupRoomSpawnsTheSetupPropsAtItsPlacesInTheModQuality()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                // Each place becomes a child object of Lounge; only Extra carries a
                // HoldableSpawnPoint, with indexes 4 and 3.
                string[] places = { "Player", "Binder", "Dossier", "Freeplay", "Brochure", "Extra" };
                world.AddMod("RoomMod", new[]
                {
                    GameHarness.ModObject("Lounge", new object[]
                    {
                        new
                        {
                            type = "KMSetupRoom", PlayerSpawnPosition = "Lounge/Player", BombBinderSpawn = "Lounge/Binder", DossierSpawn = "Lounge/Dossier",
                            FreeplayDeviceSpawn = "Lounge/Freeplay", ModManagerHoldableSpawn = "Lounge/Brochure", HoldableSpawnPoints = new[] { "Lounge/Extra" },
                            UseModQualitySettings = true,
                        },
                    }, places.Select(p => GameHarness.ModObject(p, p == "Extra" ? new object[] { new { type = "HoldableSpawnPoint", SelectableIndexX = 4, SelectableIndexY = 3 } } : new object[0])).ToArray()),
                });
                Assert.True(world.EnterSetupRoom());

                ModSetupRoom room = (ModSetupRoom)ModManager.Instance.GetSetupRooms().Single();
                // The room's binder prefab is the mod manager's default one.
                Assert.Same(ModManager.Instance.ModDefaultPrefabs.BombBinderPrefab, room.BombBinderPrefab);
                Assert.Equal(20, room.GetComponent<Selectable>().Children.Length);
                // The single HoldableSpawnPoints entry becomes the one additional spawn point,
                // keeping its indexes 4 and 3.
                HoldableSpawnPoint extra = room.LegacySpawnPoints.AdditionalSpawnPoints.Single();
                Assert.Equal(4, extra.SelectableIndexX);
                Assert.Equal(3, extra.SelectableIndexY);
                // Instantiating the room spawns the props, and each one's target parent shows the
                // place it was put.
                SetupRoom lounge = UnityEngine.Object.Instantiate(room);

                Assert.Equal("Binder", lounge.BombBinder.GetComponent<FloatingHoldable>().HoldableTarget.transform.parent.name);
                Assert.Equal("Brochure", lounge.ModManagerHoldable.GetComponent<FloatingHoldable>().HoldableTarget.transform.parent.name);
                Assert.NotNull(lounge.FreeplayDevice);
                Assert.NotNull(lounge.MainMenu);
                // With UseModQualitySettings true, the quality level is MOD_QUALITY_INDEX.
                Assert.Equal(ModManager.MOD_QUALITY_INDEX, QualitySettings.GetQualityLevel());
            }
        }

        /// <summary>
        /// Three mod holdables differ only in HoldableAvailability. In the setup room exactly one
        /// is spawned, the Lamp, and it is part of the room's selection grid.
        /// </summary>
        [Fact]
        public void AModHoldableIsInTheSetupRoomsGrid()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            {
                world.AddMod("HoldableMod", new[]
                {
                    GameHarness.ModObject("Lamp", new object[] { new { type = "KMHoldable", HoldableAvailability = "Setup" }, new { type = "KMSelectable" } }),
                    GameHarness.ModObject("Clock", new object[] { new { type = "KMHoldable", HoldableAvailability = "Gameplay" }, new { type = "KMSelectable" } }),
                    GameHarness.ModObject("Fan", new object[] { new { type = "KMHoldable", HoldableAvailability = "Both" }, new { type = "KMSelectable" } }),
                });
                Assert.True(world.EnterSetupRoom());

                SetupRoom room = SceneManager.Instance.SetupState.Room.GetComponent<SetupRoom>();
                ModHoldable lamp = room.GetComponentsInChildren<ModHoldable>().Single();
                Assert.Equal("Lamp(Clone)", lamp.name);
                Assert.Contains(lamp.GetComponent<Selectable>(), room.GetComponent<Selectable>().Children);
                KMHoldable holdable = lamp.GetComponent<KMHoldable>();
                // Nobody is holding the lamp, so the axis reads 0, grip is false and there is no
                // anchor.
                Assert.Equal(0f, holdable.GetAxisValue(KMHoldable.AxisEnum.X));
                Assert.False(holdable.GetButton(KMHoldable.ButtonEnum.Grip));
                Assert.Null(holdable.GetAnchorTransform());
            }
        }

        /// <summary>
        /// A holdable for gameplay must be missing from the setup room and appear in the mod's
        /// gameplay room, in the room's selection grid, with no error logged.
        /// </summary>
        [Fact]
        public void AModHoldableForGameplayIsOnTheShelfOfAModsRoom()
        {
            using (GameHarness.ModContentWorld world = new GameHarness.ModContentWorld())
            using (GameHarness.MainErrorLog log = new GameHarness.MainErrorLog())
            {
                world.AddMod("RoomMod", new[]
                {
                    GameHarness.ModModule("buttonMod", "Button Mod"),
                    GameHarness.ModGameplayRoom("Hangar"),
                    GameHarness.ModObject("Clock", new object[] { new { type = "KMHoldable", HoldableAvailability = "Gameplay" }, new { type = "KMSelectable" } }),
                });
                Assert.True(world.EnterSetupRoom());
                Assert.Empty(SceneManager.Instance.SetupState.Room.GetComponentsInChildren<ModHoldable>());

                // What the mod's own script does: its room for the next rounds.
                GameplayState.GameplayRoomPrefabOverride = ModManager.Instance.GetGameplayRooms().Single().gameObject;
                GameplayState state = GameHarness.StartModsOnlyFreeplay(3, false, 4);

                Assert.Equal("Hangar(Clone)", state.Room.name);
                ModHoldable clock = state.Room.GetComponentsInChildren<ModHoldable>().Single();
                Assert.Equal("Clock(Clone)", clock.name);
                Selectable grid = state.Room.GetComponent<Selectable>();
                // The index ChildRowLength times 3 is the first slot of row 3, counting rows from
                // 0; with a row length of 4 that would be slot 12.
                Assert.Same(clock.GetComponent<Selectable>(), grid.Children[grid.ChildRowLength * 3]);
                Assert.Empty(log.Errors);
            }
        }

        #endregion

        #region The Workshop's installed items

        /// <summary>
        /// A subscribed, installed Workshop item whose info carries no id must, after a metadata
        /// reload, be listed as a Workshop mod whose published id comes from its install folder.
        /// </summary>
        [Fact]
        public void AnInstalledWorkshopItemWithoutItsIdInItsInfoTakesItFromItsFolder()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                // steamInfo false leaves the id out of the item's info, so the folder is the only
                // place 1701 appears.
                world.AddItem(1701, "No id inside", installed: true, steamInfo: false);
                // The store state lists the item as subscribed.
                File.WriteAllText(Path.Combine(world.StoreDir, "state.json"), "{\"subscribed\": [1701]}");
                // EnterModManager must reach the ModWarningScreen before the reload.
                Assert.NotNull(GameHarness.EnterModManager<ModWarningScreen>());

                ModManager.Instance.ReloadModMetaData();

                ModInfo info = ModManager.Instance.InstalledModInfos[world.InstallFolder(1701)];
                Assert.Equal(ModInfo.ModSourceEnum.SteamWorkshop, info.ModSource);
                // 1701 is recovered as an unsigned long.
                Assert.Equal(1701UL, info.SteamInfo.PublishedFileID);
            }
        }

        #endregion
    }
}
