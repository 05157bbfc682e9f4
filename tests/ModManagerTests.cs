// Tests of the mod manager scene: the mod warning, installed mods, the hub, and the Workshop over the Steam stand-in.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using Assets.Scripts.Settings;
using EngineStandIn;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds a fresh mod world in a using block and drives the mod manager screens
    /// through GameHarness.Press and Engine.RunUntil. The world is disposed when the block ends, so
    /// no files or store state carry over between tests unless a test reuses a directory on
    /// purpose. Every screen path starts at the mod warning, which is reached through EnterHub or
    /// GameHarness.EnterModManager. The Workshop tests pass steam: true; the others leave the
    /// Workshop button hidden.
    /// </summary>
    public class ModManagerTests
    {
        #region The warning and the hub

        /// <summary>
        /// Happy path through the warning. Enabling mods must turn them on, make the default
        /// prefabs available and log no errors. Without steam: true the Workshop browser button has
        /// to stay inactive.
        /// </summary>
        [Fact]
        public void EnablingModsAtTheWarningOpensTheHub()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld())
            using (GameHarness.ErrorLog log = new GameHarness.ErrorLog())
            {
                world.AddMod("AMod", "A mod");
                ModWarningScreen warning = GameHarness.EnterModManager<ModWarningScreen>();
                Assert.NotNull(warning);

                // 600 is the limit passed to Press while it waits for the hub to appear after the
                // press.
                ModManagerMainMenuScreen hub = GameHarness.Press<ModManagerMainMenuScreen>(warning.EnableModsButton, 600);

                Assert.NotNull(hub);
                Assert.True(ModManager.Instance.AreModsEnabled());
                Assert.NotNull(ModManager.Instance.ModDefaultPrefabs);
                Assert.False(hub.SteamWorkshopBrowserButton.gameObject.activeSelf);
                // The ErrorLog collects errors logged during the block, so any error raised while
                // entering the hub fails the test.
                Assert.Empty(log.Errors);
            }
        }

        /// <summary>
        /// Runs once per InlineData value. False presses Disable, and true cancels while the Enable
        /// button has focus. Both routes must leave mods off and load mainScene.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DecliningModsOrCancellingOnTheEnableButtonReturnsToTheSetupRoomWithModsOff(bool cancel)
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld())
            {
                world.AddMod("AMod", "A mod");
                ModWarningScreen warning = GameHarness.EnterModManager<ModWarningScreen>();

                if (cancel)
                {
                    warning.EnableModsButton.HandleCancel();
                }
                else
                {
                    warning.DisableModsButton.HandleInteract();
                }

                // RunUntil returns false if mainScene is not loaded within the limit, and the
                // assert then fails instead of the test hanging.
                Assert.True(Engine.RunUntil(() => GameHarness.SceneLoaded("mainScene"), 600));
                Assert.False(ModManager.Instance.AreModsEnabled());
            }
        }

        /// <summary>
        /// The UseModsAlways setting must take the player straight to the hub, so this test waits
        /// for the hub rather than for a ModWarningScreen.
        /// </summary>
        [Fact]
        public void WithModsAlwaysOnTheWarningIsSkipped()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld())
            {
                world.AddMod("AMod", "A mod");
                // BootToTitle has to succeed before PlayerSettingsManager.Instance is used. The
                // setting is changed before Select is pressed so it applies on this entry.
                Assert.True(GameHarness.BootToTitle());
                PlayerSettingsManager.Instance.PlayerSettings.UseModsAlways = true;
                GameHarness.PressSelectOnTitle();

                Assert.NotNull(GameHarness.WaitForScreen<ModManagerMainMenuScreen>(900));
            }
        }

        #endregion

        #region Installed mods

        /// <summary>
        /// Mods are added in the order b, then a, but must be listed as Alpha then Beta. That shows
        /// the list is sorted by title and not by folder or by the order they were added.
        /// </summary>
        [Fact]
        public void ManageModsListsInstalledModsByTitle()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld())
            {
                world.AddMod("b", "Beta");
                world.AddMod("a", "Alpha");
                ManageModsScreen screen = OpenManageMods();

                ManageModEntry[] shown = screen.GetComponentsInChildren<ManageModEntry>();
                Assert.Equal(new[] { "Alpha", "Beta" }, shown.Select(e => e.Title.text).ToArray());
                Assert.Equal("ModManager/label_itemDisplay", GameHarness.Term(screen.Status));
                // TOTAL_NUM is the value in the status label's localisation parameter, and it
                // equals the two installed mods.
                Assert.Equal("2", GameHarness.Param(screen.Status, "TOTAL_NUM"));
                // A newly installed mod shows its toggle in the enabled state.
                Assert.True(shown[0].ToggleButtonEnabled.activeSelf);
            }
        }

        /// <summary>
        /// The mod exists while the hub is entered and its folder is deleted before Manage Mods
        /// opens. The list therefore reflects the folder at the moment the screen opens.
        /// </summary>
        [Fact]
        public void NoInstalledModsSaysSo()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld())
            {
                string mod = world.AddMod("a", "Alpha");
                ModManagerMainMenuScreen hub = EnterHub();
                Directory.Delete(mod, true);

                ManageModsScreen screen = GameHarness.Press<ManageModsScreen>(hub.ManageModsButton);

                Assert.Empty(screen.GetComponentsInChildren<ManageModEntry>());
                Assert.Equal("ModManager/label_noInstalledMods", GameHarness.Term(screen.Status));
            }
        }

        /// <summary>
        /// Passing null as the title and invalid JSON as the info text makes parsing fail. The mod
        /// must still be listed: its path becomes its title, the Author field carries the error
        /// message, and its ID is the first argument given to AddMod.
        /// </summary>
        [Fact]
        public void AModWithABrokenInfoFileIsListedUnderItsPath()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld())
            {
                string path = world.AddMod("broken", null, "{ not json");
                ManageModsScreen screen = OpenManageMods();

                // InstalledModInfos is keyed by the mod's folder path, which is the value AddMod
                // returns.
                ModInfo info = ModManager.Instance.InstalledModInfos[path];
                Assert.Equal(path, info.Title);
                Assert.Equal("Error parsing modInfo.json", info.Author);
                Assert.Equal("broken", info.ID);
                Assert.Equal(path, screen.GetComponentInChildren<ManageModEntry>().Title.text);
            }
        }

        /// <summary>
        /// Fifteen mods over pages of fourteen: the first page shows 14 entries and a Next button.
        /// The second page shows the single remaining mod, starting at item 15, and no further
        /// Next.
        /// </summary>
        [Fact]
        public void FourteenModsToAPage()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld())
            {
                for (int i = 0; i < 15; i++)
                {
                    // The "00" format pads the numbers, so titles sort in numeric order as Mod 00
                    // to Mod 14. Without padding, Mod 10 would sort before Mod 2. The title sorted
                    // last, Mod 14, is the one left for page two.
                    world.AddMod("m" + i, "Mod " + i.ToString("00"));
                }
                ManageModsScreen screen = OpenManageMods();
                Assert.Equal(14, screen.GetComponentsInChildren<ManageModEntry>().Length);
                Assert.True(screen.NextButton.gameObject.activeSelf);

                screen.NextButton.HandleInteract();

                Assert.Equal("Mod 14", screen.GetComponentInChildren<ManageModEntry>().Title.text);
                Assert.Equal("15", GameHarness.Param(screen.Status, "START_NUM"));
                Assert.False(screen.NextButton.gameObject.activeSelf);
            }
        }

        /// <summary>
        /// dir and path are declared outside both using blocks so that the second world can reopen
        /// the same directory. This checks that a disabled mod survives a restart.
        /// </summary>
        [Fact]
        public void DisablingAModIsSavedShownAndKeptAfterARestart()
        {
            string dir;
            string path;
            using (GameHarness.ModWorld world = new GameHarness.ModWorld())
            {
                dir = world.Dir;
                path = world.AddMod("a", "Alpha");
                ManageModEntry entry = OpenManageMods().GetComponentInChildren<ManageModEntry>();
                entry.ToggleButton.HandleInteract();

                Assert.True(entry.ToggleButtonDisabled.activeSelf);
                // The disabled mod's path must be written to modSettings.xml in the world
                // directory as soon as the toggle is pressed.
                Assert.Contains(path, File.ReadAllText(Path.Combine(world.Dir, "modSettings.xml")));
            }
            // Passing dir: dir makes the new world reuse the saved settings. IsModEnabled must
            // therefore read false without any toggle being pressed.
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(dir: dir))
            {
                ManageModsScreen screen = OpenManageMods();

                Assert.False(ModManager.Instance.IsModEnabled(path));
                Assert.True(screen.GetComponentInChildren<ManageModEntry>().ToggleButtonDisabled.activeSelf);
            }
        }

        /// <summary>
        /// The mod is disabled first so the details show the Disabled status term. Tester and About
        /// Alpha are the author and description that AddMod gives a mod titled Alpha.
        /// </summary>
        [Fact]
        public void ALocalModsDetailsShowItsInfoAndStatus()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld())
            {
                world.AddMod("a", "Alpha");
                ManageModsScreen list = OpenManageMods();
                ManageModEntry entry = list.GetComponentInChildren<ManageModEntry>();
                entry.ToggleButton.HandleInteract();

                ModDetailScreen details = GameHarness.Press<ModDetailScreen>(entry.ViewDetailsButton);

                Assert.Equal("Alpha", details.TitleText.text);
                Assert.Equal("Tester", details.AuthorText.text);
                Assert.Equal("About Alpha", details.DescriptionText.text);
                Assert.Equal("ModManager/label_modStatusDisabled", GameHarness.Term(details.StatusText));
                // SteamObjects[0] is inactive for a local mod. AnItemsDetailsOpenFromTheBrowser
                // checks that it is active for a Workshop item.
                Assert.False(details.SteamObjects[0].activeSelf);

                Assert.NotNull(GameHarness.Press<ManageModsScreen>(details.BackButton));
            }
        }

        #endregion

        #region Loading mods and the manual

        /// <summary>
        /// HasShownOnce is static and is reset here so the manual instruction screen appears.
        /// Return to game must build both PDFs and then, after Continue, load mainScene and set the
        /// flag.
        /// </summary>
        [Fact]
        public void ReturningToTheGameLoadsTheModsBuildsTheManualAndGoesBackToSetup()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld())
            using (GameHarness.ErrorLog log = new GameHarness.ErrorLog())
            {
                ModManagerManualInstructionScreen.HasShownOnce = false;
                string mod = world.AddMod("a", "Alpha");
                // The uppercase .PDF extension must still be picked up. The 2-page and 1-page
                // files give the mods-only manual its 3 pages.
                GameHarness.WritePdf(Path.Combine(mod, "Manual", "Modules", "Alpha.PDF"), 2);
                GameHarness.WritePdf(Path.Combine(mod, "Manual", "Appendix", "Alpha appendix.pdf"), 1);
                // A text file in the same folder must be ignored. If it were counted, the page
                // totals below would not match.
                File.WriteAllText(Path.Combine(mod, "Manual", "Modules", "notes.txt"), "not a manual");
                ModManagerMainMenuScreen hub = EnterHub();

                ModManagerManualInstructionScreen manual = GameHarness.Press<ModManagerManualInstructionScreen>(hub.ReturnToGameButton, 900);

                Assert.NotNull(manual);
                // The full manual must come to 26 pages, and the mods-only manual to 3, which is 2
                // + 1 from the two mod PDFs.
                Assert.Equal(26, GameHarness.PdfPages(Path.Combine(world.Dir, "Manual", "Manual.pdf")));
                Assert.Equal(3, GameHarness.PdfPages(Path.Combine(world.Dir, "Manual", "ModsOnlyManual.pdf")));
                // Pressing Open Manual Folder must neither raise an error, which the ErrorLog
                // would catch, nor stop Continue from working.
                manual.OpenManualFolderButton.HandleInteract();
                manual.ContinueButton.HandleInteract();
                Assert.True(Engine.RunUntil(() => GameHarness.SceneLoaded("mainScene"), 600));
                Assert.True(ModManagerManualInstructionScreen.HasShownOnce);
                Assert.Empty(log.Errors);
            }
        }

        /// <summary>
        /// HasShownOnce is set to true so that ReturnToGame's wait for mainScene is not held up by
        /// the manual instruction screen. The test that reaches that screen sets it to false.
        /// </summary>
        [Fact]
        public void ADisabledModIsNotLoaded()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld())
            {
                ModManagerManualInstructionScreen.HasShownOnce = true;
                world.AddMod("a", "Alpha");
                world.AddMod("b", "Beta");
                ManageModsScreen list = OpenManageMods();
                // The first entry is Alpha, because entries are sorted by title, so toggling it
                // leaves only Beta enabled.
                list.GetComponentInChildren<ManageModEntry>().ToggleButton.HandleInteract();
                List<ModManager.LoadingStatus> statuses = WatchLoading();

                ReturnToGame(list);

                // The last Loading status must count one item, Beta. This shows Alpha was skipped
                // and not merely loaded later.
                ModManager.LoadingStatus loading = statuses.Last(s => s.CurrentState == ModManager.LoadingStatus.State.Loading);
                Assert.Equal(1, loading.TotalItemNum);
                Assert.Equal("Beta", loading.CurrentModName);
            }
        }

        /// <summary>
        /// On the first return Alpha is loaded, and no unload has happened yet. On the second entry
        /// Alpha is disabled, so that return must report a Disabling status for Alpha and set
        /// HaveModsEverBeenUnloaded.
        /// </summary>
        [Fact]
        public void DisablingALoadedModUnloadsItOnTheNextReturn()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld())
            {
                ModManagerManualInstructionScreen.HasShownOnce = true;
                world.AddMod("a", "Alpha");
                ReturnToGame(OpenManageMods());
                Assert.False(ModManager.Instance.HaveModsEverBeenUnloaded);

                // Back in from the setup room, as its mod manager prop does.
                UnityEngine.SceneManagement.SceneManager.LoadScene("modManagerScene");
                ModManagerMainMenuScreen hub = GameHarness.WaitForScreen<ModManagerMainMenuScreen>(900);
                ManageModsScreen list = GameHarness.Press<ManageModsScreen>(hub.ManageModsButton);
                list.GetComponentInChildren<ManageModEntry>().ToggleButton.HandleInteract();
                // The watcher is attached only after the first return, so statuses holds only
                // events from the second one.
                List<ModManager.LoadingStatus> statuses = WatchLoading();
                ReturnToGame(list);

                Assert.Contains(statuses, s => s.CurrentState == ModManager.LoadingStatus.State.Disabling && s.CurrentModName == "Alpha");
                Assert.True(ModManager.Instance.HaveModsEverBeenUnloaded);
            }
        }

        #endregion

        #region The Workshop

        /// <summary>
        /// Item 1001 is subscribed but not installed, so the hub must show one pending download.
        /// The hub must also have fetched the item's info into the request manager's cache.
        /// </summary>
        [Fact]
        public void WithSteamTheHubShowsTheWorkshopAndPendingDownloads()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                world.AddItem(1001, "Pending", installed: false);
                // The subscription is written before the hub is entered so that the hub finds it
                // during entry.
                Subscribe(world, 1001);
                ModManagerMainMenuScreen hub = EnterHub();
                // Engine.Run(2) lets the pending-download query finish before the status label is
                // read.
                Engine.Run(2);

                Assert.True(hub.SteamWorkshopBrowserButton.gameObject.activeSelf);
                Assert.True(hub.DownloadingStatus.gameObject.activeSelf);
                Assert.Equal("1", GameHarness.Param(hub.DownloadingStatus, "PENDING_COUNT"));
                Assert.NotNull(SteamWorkshopRequestManager.Instance.GetCachedModInfo(1001));
            }
        }

        [Fact]
        public void ManageModsListsSubscribedItemsStillToDownload()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                // A subscribed item that has not yet been downloaded must appear in Manage Mods
                // with a download bar and the Download Pending term. An entry titled Local mod is
                // expected too, and as a local mod it has no download bar.
                world.AddItem(1002, "Pending item");
                Subscribe(world, 1002);
                ManageModsScreen screen = GameHarness.Press<ManageModsScreen>(EnterHub().ManageModsButton);
                Engine.Run(2);

                ManageModEntry pending = screen.GetComponentsInChildren<ManageModEntry>().First(e => e.Title.text == "Pending item");
                Assert.True(pending.DownloadBar.activeSelf);
                Assert.Equal("ModManager/label_modStatusDownloadPending", GameHarness.Term(pending.DownloadText));
                ManageModEntry local = screen.GetComponentsInChildren<ManageModEntry>().First(e => e.Title.text == "Local mod");
                Assert.False(local.DownloadBar.activeSelf);
            }
        }

        /// <summary>
        /// Twelve items at ten per page: page one shows 10 entries of 12 in total. After Next, page
        /// two shows the 2 left, starting at item 11.
        /// </summary>
        [Fact]
        public void BrowsingWorkshopItemsPagesTenAtATime()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            using (GameHarness.ErrorLog log = new GameHarness.ErrorLog())
            {
                for (ulong id = 1; id <= 12; id++)
                {
                    world.AddItem(2000 + id, "Item " + id);
                }
                SteamWorkshopBrowserScreen browser = OpenBrowser();

                Assert.Equal(10, ShownEntries(browser).Length);
                Assert.Equal("12", GameHarness.Param(browser.PageDisplay, "TOTAL_NUM"));
                browser.NextButton.HandleInteract();
                // Page two loads after the press, so the test waits until exactly two entries are
                // shown.
                Assert.True(Engine.RunUntil(() => ShownEntries(browser).Length == 2, 120));
                Assert.Equal("11", GameHarness.Param(browser.PageDisplay, "START_NUM"));
                Assert.Empty(log.Errors);
            }
        }

        /// <summary>
        /// Votes of 1, 50 and 9 put Popular mission first when sorted by votes. The second tag
        /// button is the modules filter, which keeps the Regular Module and Needy Module items and
        /// drops the Missions item, leaving 2.
        /// </summary>
        [Fact]
        public void SortingByVotesAndFilteringByTag()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                world.AddItem(3001, "Plain module", new[] { "Regular Module" }, votesUp: 1);
                world.AddItem(3002, "Popular mission", new[] { "Missions" }, votesUp: 50);
                world.AddItem(3003, "Needy module", new[] { "Needy Module" }, votesUp: 9);
                SteamWorkshopBrowserScreen browser = OpenBrowser();

                browser.SortByVoteButton.HandleInteract();
                Assert.True(Engine.RunUntil(() => ShownEntries(browser).Length == 3, 120));
                Assert.Equal("Popular mission", ShownEntries(browser)[0].Title.text);

                // Tag buttons are found by position, so this test depends on the order in which
                // the browser creates them.
                SteamWorkshopBrowserTagButton modules = browser.GetComponentsInChildren<SteamWorkshopBrowserTagButton>()[1];
                modules.GetComponent<Selectable>().HandleInteract();
                Assert.True(Engine.RunUntil(() => ShownEntries(browser).Length == 2, 120));
                Assert.DoesNotContain("Popular mission", ShownEntries(browser).Select(e => e.Title.text));
            }
        }

        /// <summary>
        /// Nothing is ever shown in an empty store. Passing () =&gt; true as the ready check stops
        /// OpenBrowser from waiting its full limit for an entry, and the test waits for the No
        /// Results term instead.
        /// </summary>
        [Fact]
        public void AnEmptyStoreShowsNoResults()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                SteamWorkshopBrowserScreen browser = OpenBrowser(() => true);
                Assert.True(Engine.RunUntil(() => GameHarness.Term(browser.Status) == "ModManager/label_noResults", 300));
                Assert.Empty(ShownEntries(browser));
                Assert.False(browser.NextButton.gameObject.activeSelf);
            }
        }

        /// <summary>
        /// Each of 55 items has votes equal to its number, so sorting by votes lists Item 55 first.
        /// Five Next presses move the start from 1 to 11, 21, 31, 41 and then 51. The last page
        /// holds the five lowest, Item 05 down to Item 01, and has no Next.
        /// </summary>
        [Fact]
        public void PagesPastTheFiftiethItemComeFromTheNextWorkshopPage()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                for (ulong id = 1; id <= 55; id++)
                {
                    world.AddItem(4000 + id, "Item " + id.ToString("00"), votesUp: (uint)id);
                }
                SteamWorkshopBrowserScreen browser = OpenBrowser();
                browser.SortByVoteButton.HandleInteract();
                Assert.True(Engine.RunUntil(() => ShownEntries(browser).Length == 10, 120));
                for (int page = 0; page < 5; page++)
                {
                    browser.NextButton.HandleInteract();
                    // The result of RunUntil is not asserted here. The loop only waits for each
                    // page to fill before Next is pressed again.
                    Engine.RunUntil(() => ShownEntries(browser).Length > 0, 120);
                }

                Assert.Equal("51", GameHarness.Param(browser.PageDisplay, "START_NUM"));
                Assert.Equal(new[] { "Item 05", "Item 04", "Item 03", "Item 02", "Item 01" }, ShownEntries(browser).Select(e => e.Title.text).ToArray());
                Assert.False(browser.NextButton.gameObject.activeSelf);
            }
        }

        /// <summary>
        /// An item the user has not subscribed to shows its Workshop objects, its vote count of 3
        /// from votesUp, and the Subscribe term. Opening it also caches its info.
        /// </summary>
        [Fact]
        public void AnItemsDetailsOpenFromTheBrowser()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                world.AddItem(5001, "Detailed", new[] { "Regular Module" }, votesUp: 3);
                ModDetailScreen details = OpenDetails(world, 5001);

                Assert.Equal("Detailed", details.TitleText.text);
                Assert.Equal("About Detailed", details.DescriptionText.text);
                Assert.Equal("3", details.VoteUpCount.text);
                Assert.True(details.SteamObjects[0].activeSelf);
                Assert.Equal("ModManager/button_subscribe", GameHarness.Term(details.SubscribeButtonText));
                Assert.NotNull(SteamWorkshopRequestManager.Instance.GetCachedModInfo(5001));
            }
        }

        /// <summary>
        /// The same button both subscribes and unsubscribes. The test waits for the label to change
        /// to Unsubscribe before pressing again, so the second press acts as an unsubscribe.
        /// </summary>
        [Fact]
        public void SubscribingAndUnsubscribingFromTheDetails()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                world.AddItem(6001, "Wanted");
                ModDetailScreen details = OpenDetails(world, 6001);
                PublishedFileId_t id = new PublishedFileId_t(6001);

                details.SubscribeButton.HandleInteract();
                Assert.True(Engine.RunUntil(() => IsSubscribed(id), 120));
                Assert.True(Engine.RunUntil(() => GameHarness.Term(details.SubscribeButtonText) == "ModManager/button_unsubscribe", 120));

                details.SubscribeButton.HandleInteract();
                Assert.True(Engine.RunUntil(() => !IsSubscribed(id), 120));
            }
        }

        /// <summary>
        /// If an item requires another item the user has not subscribed to, Subscribe opens the
        /// child items popup titled with the parent's name. Subscribe All must subscribe both the
        /// parent and the required item.
        /// </summary>
        [Fact]
        public void AnItemWithUnsubscribedRequiredItemsAsksToSubscribeToAll()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                world.AddItem(7002, "Required");
                world.AddItem(7001, "Needs one", children: new ulong[] { 7002 });
                ModDetailScreen details = OpenDetails(world, 7001);

                SteamWorkshopChildItemsPopup popup = GameHarness.Press<SteamWorkshopChildItemsPopup>(details.SubscribeButton);
                Assert.NotNull(popup);
                Assert.Equal("Needs one", popup.TitleText.text);

                popup.SubscribeAllButton.HandleInteract();
                Assert.True(Engine.RunUntil(() => IsSubscribed(new PublishedFileId_t(7001)) && IsSubscribed(new PublishedFileId_t(7002)), 120));
            }
        }

        /// <summary>
        /// A vote must change the button's material, update the cached VoteStatus and be saved,
        /// since the item's ID must appear in the store's state.json.
        /// </summary>
        [Fact]
        public void VotingAnItemUpIsShownAndKept()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                world.AddItem(8001, "Liked");
                ModDetailScreen details = OpenDetails(world, 8001);

                details.VoteUpButton.HandleInteract();

                Assert.True(Engine.RunUntil(() => details.VoteUpImage.material == details.VoteUpMaterial, 120));
                Assert.Equal(SteamWorkshopInfo.VoteStatusEnum.VotedUp, SteamWorkshopRequestManager.Instance.GetCachedModInfo(8001).SteamInfo.VoteStatus);
                Assert.Contains("8001", File.ReadAllText(Path.Combine(world.StoreDir, "state.json")));
            }
        }

        /// <summary>
        /// Favouriting must be recognised by the static IsFavorited check and by the button's
        /// material. The fifth tag button, which is the favourites filter, must then list only that
        /// item out of the two in the store.
        /// </summary>
        [Fact]
        public void FavouritingAnItemListsItUnderMyFavourites()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                world.AddItem(9001, "Loved");
                world.AddItem(9002, "Other");
                ModDetailScreen details = OpenDetails(world, 9001);

                details.FavoriteButton.HandleInteract();
                Assert.True(Engine.RunUntil(() => ModDetailScreen.IsFavorited(new PublishedFileId_t(9001)), 120));
                Assert.True(Engine.RunUntil(() => details.FavoriteButtonImage.material == details.FavoriteButtonMaterialFav, 120));

                SteamWorkshopBrowserScreen browser = GameHarness.Press<SteamWorkshopBrowserScreen>(details.BackButton);
                SteamWorkshopBrowserTagButton favourites = browser.GetComponentsInChildren<SteamWorkshopBrowserTagButton>()[4];
                favourites.GetComponent<Selectable>().HandleInteract();
                Assert.True(Engine.RunUntil(() => ShownEntries(browser).Length == 1, 120));
                Assert.Equal("Loved", ShownEntries(browser)[0].Title.text);
            }
        }

        /// <summary>
        /// A 256-pixel preview keeps its width, and a 64-pixel one is still loaded under the same
        /// naming. An item with no preview gets the shared placeholder. After a re-sort,
        /// Assert.Same requires the very same Texture object, which shows the image was not
        /// downloaded again.
        /// </summary>
        [Fact]
        public void PreviewImagesAreDownloadedOnceAndCached()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                world.AddItem(1101, "Full size", preview: 256);
                world.AddItem(1102, "Recompressed", preview: 64);
                world.AddItem(1103, "No picture");
                SteamWorkshopBrowserScreen browser = OpenBrowser();
                // The wait lasts until every shown entry has some texture. The placeholder also
                // counts as a texture, so No picture does not hold up the wait.
                Assert.True(Engine.RunUntil(() => ShownEntries(browser).All(e => e.PreviewImage.texture != null), 120));

                Texture full = Entry(browser, "Full size").PreviewImage.texture;
                Assert.Equal("preview_img_1101", full.name);
                Assert.Equal(256, full.width);
                Assert.Equal("preview_img_1102", Entry(browser, "Recompressed").PreviewImage.texture.name);
                Assert.Same(ModManager.Instance.PlaceHolderTexture, Entry(browser, "No picture").PreviewImage.texture);

                browser.SortByVoteButton.HandleInteract();
                Assert.True(Engine.RunUntil(() => ShownEntries(browser).Length == 3 && Entry(browser, "Full size").PreviewImage.texture != null, 120));
                Assert.Same(full, Entry(browser, "Full size").PreviewImage.texture);
            }
        }

        /// <summary>
        /// A collection is opened through Browse Collections. Its panel lists both child items in
        /// order, and Subscribe covers the collection and both children. Unsubscribe must then
        /// remove all three.
        /// </summary>
        [Fact]
        public void SubscribingToACollectionSubscribesToAllItsItems()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                world.AddItem(1201, "First");
                world.AddItem(1202, "Second");
                world.AddItem(1200, "Set", children: new ulong[] { 1201, 1202 }, collection: true);
                ModManagerMainMenuScreen hub = EnterHub();
                SteamWorkshopCategorySelectScreen categories = GameHarness.Press<SteamWorkshopCategorySelectScreen>(hub.SteamWorkshopBrowserButton);
                SteamWorkshopBrowserScreen browser = GameHarness.Press<SteamWorkshopBrowserScreen>(categories.BrowseCollectionsButton);
                Assert.True(Engine.RunUntil(() => ShownEntries(browser).Length == 1, 300));
                ModDetailScreen details = GameHarness.Press<ModDetailScreen>(ShownEntries(browser)[0].GetComponent<Selectable>());

                Assert.True(details.CollectionPanel.activeSelf);
                Assert.Equal(new[] { "First", "Second" }, details.CollectionPanel.GetComponentsInChildren<ChildItemEntry>().Select(c => c.Title.text).ToArray());
                details.SubscribeButton.HandleInteract();
                Assert.True(Engine.RunUntil(() => new ulong[] { 1200, 1201, 1202 }.All(id => IsSubscribed(new PublishedFileId_t(id))), 120));
                // Subscribe All pressed again on the subscribed collection keeps it and its items.
                Engine.Run(60);
                details.SubscribeButton.HandleInteract();
                Engine.Run(120);
                Assert.True(new ulong[] { 1200, 1201, 1202 }.All(id => IsSubscribed(new PublishedFileId_t(id))));

                details.UnsubscribeButton.HandleInteract();
                Assert.True(Engine.RunUntil(() => new ulong[] { 1200, 1201, 1202 }.All(id => !IsSubscribed(new PublishedFileId_t(id))), 120));
            }
        }

        /// <summary>
        /// An installed, subscribed item is loaded on return and is enabled under its install
        /// folder. When it is unsubscribed from its details after a fresh entry, it must be
        /// disabled and its subscription removed.
        /// </summary>
        [Fact]
        public void UnsubscribingFromALoadedWorkshopModDisablesIt()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                ModManagerManualInstructionScreen.HasShownOnce = true;
                world.AddItem(1401, "Loaded item", installed: true);
                Subscribe(world, 1401);
                string content = world.InstallFolder(1401);
                ReturnToGame(EnterHub());
                Assert.True(ModManager.Instance.IsModEnabled(content));

                UnityEngine.SceneManagement.SceneManager.LoadScene("modManagerScene");
                ModManagerMainMenuScreen hub = GameHarness.WaitForScreen<ModManagerMainMenuScreen>(900);
                // The hub from the re-entered scene is passed in, so OpenDetails does not go
                // through the warning again.
                ModDetailScreen details = OpenDetails(world, 1401, hub);
                Assert.Equal("ModManager/label_modStatusInstalled", GameHarness.Term(details.StatusText));
                // The item is already subscribed, so this press unsubscribes it.
                details.SubscribeButton.HandleInteract();

                Assert.True(Engine.RunUntil(() => !ModManager.Instance.IsModEnabled(content), 120));
                Assert.False(IsSubscribed(new PublishedFileId_t(1401)));
            }
        }

        /// <summary>
        /// A favourite that exists only in the store's state.json must be known as soon as the hub
        /// has been entered, before any browser or details screen opens.
        /// </summary>
        [Fact]
        public void TheUsersFavouritesAreFetchedOnTheWayIn()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                world.AddItem(1501, "Old favourite");
                world.AddItem(1502, "Not a favourite");
                File.WriteAllText(Path.Combine(world.StoreDir, "state.json"), "{\"favorites\": [1501]}");

                Assert.NotNull(EnterHub());

                Assert.True(ModDetailScreen.IsFavorited(new PublishedFileId_t(1501)));
                Assert.False(ModDetailScreen.IsFavorited(new PublishedFileId_t(1502)));
            }
        }

        /// <summary>
        /// Selecting the entry starts a details request, and Back is pressed before it can answer.
        /// Running 120 more steps gives the late reply time to arrive. The current screen must
        /// still be the category list and not a details screen.
        /// </summary>
        [Fact]
        public void LeavingTheBrowserDropsADetailsReplyStillOnItsWay()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                // An item with required items is asked for afresh (the others answer from the cache at once).
                world.AddItem(1602, "Required");
                world.AddItem(1601, "Asked for", children: new ulong[] { 1602 });
                SteamWorkshopBrowserScreen browser = OpenBrowser();

                Entry(browser, "Asked for").GetComponent<Selectable>().HandleInteract();
                browser.BackButton.HandleInteract();

                Assert.NotNull(GameHarness.WaitForScreen<SteamWorkshopCategorySelectScreen>());
                Engine.Run(120);
                Assert.IsType<SteamWorkshopCategorySelectScreen>(MenuManager.Instance.CurrentScreen);
            }
        }

        /// <summary>
        /// Deleting the item's folder in the store after its details have opened makes the vote
        /// fail. The error screen must show the FileNotFound code and the shared error term. The
        /// cached vote must stay NotVoted, and Back must return to the details.
        /// </summary>
        [Fact]
        public void AFailedVoteShowsTheErrorScreenAndBackReturns()
        {
            using (GameHarness.ModWorld world = new GameHarness.ModWorld(steam: true))
            {
                world.AddItem(1301, "Going away");
                ModDetailScreen details = OpenDetails(world, 1301);
                Directory.Delete(Path.Combine(world.StoreDir, "1301"), true);

                ModManagerErrorScreen error = GameHarness.Press<ModManagerErrorScreen>(details.VoteUpButton);

                Assert.Equal("FileNotFound", error.ErrorCode.text);
                Assert.Equal(SteamWorkshopUtil.ERROR_TERM, GameHarness.Term(error.ErrorText));
                Assert.Equal(SteamWorkshopInfo.VoteStatusEnum.NotVoted, SteamWorkshopRequestManager.Instance.GetCachedModInfo(1301).SteamInfo.VoteStatus);
                Assert.NotNull(GameHarness.Press<ModDetailScreen>(error.BackButton));
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The returned list fills as loading status events fire, so it has to be obtained before
        /// the return that triggers loading. The handler stays attached after the test.
        /// </summary>
        private static List<ModManager.LoadingStatus> WatchLoading()
        {
            List<ModManager.LoadingStatus> statuses = new List<ModManager.LoadingStatus>();
            ModManager.Instance.OnLoadingStatusChange += statuses.Add;
            return statuses;
        }

        /// <summary>Back to the hub and out through its Return to game button, until the setup room's scene loads.</summary>
        private static void ReturnToGame(MenuScreen from)
        {
            // Only the hub or Manage Mods is expected here. From Manage Mods its Back button leads
            // to the hub, and any other screen type makes the cast throw InvalidCastException.
            ModManagerMainMenuScreen hub = from as ModManagerMainMenuScreen ?? GameHarness.Press<ModManagerMainMenuScreen>(((ManageModsScreen)from).BackButton);
            hub.ReturnToGameButton.HandleInteract();
            // The 900 limit allows time for mods to load before mainScene appears.
            Assert.True(Engine.RunUntil(() => GameHarness.SceneLoaded("mainScene"), 900));
        }

        /// <summary>
        /// First throws if no shown entry has that exact title, so the item must be on the page
        /// currently shown.
        /// </summary>
        private static WorkshopBrowserEntry Entry(SteamWorkshopBrowserScreen browser, string title)
        {
            return ShownEntries(browser).First(e => e.Title.text == title);
        }

        /// <summary>
        /// Every test that enters the hub goes through the warning and enables mods. Without that,
        /// the hub is not reached.
        /// </summary>
        private static ModManagerMainMenuScreen EnterHub()
        {
            ModWarningScreen warning = GameHarness.EnterModManager<ModWarningScreen>();
            return GameHarness.Press<ModManagerMainMenuScreen>(warning.EnableModsButton, 900);
        }

        private static ManageModsScreen OpenManageMods()
        {
            return GameHarness.Press<ManageModsScreen>(EnterHub().ManageModsButton);
        }

        /// <summary>
        /// By default the browser waits until at least one entry is shown, with a limit of 300. The
        /// wait's result is ignored, so the browser is returned even when nothing appeared. When
        /// hub is null a new hub is entered through the warning.
        /// </summary>
        private static SteamWorkshopBrowserScreen OpenBrowser(System.Func<bool> ready = null, ModManagerMainMenuScreen hub = null)
        {
            hub = hub ?? EnterHub();
            SteamWorkshopCategorySelectScreen categories = GameHarness.Press<SteamWorkshopCategorySelectScreen>(hub.SteamWorkshopBrowserButton);
            SteamWorkshopBrowserScreen browser = GameHarness.Press<SteamWorkshopBrowserScreen>(categories.BrowseItemsButton);
            Engine.RunUntil(ready ?? (() => ShownEntries(browser).Length > 0), 300);
            return browser;
        }

        /// <summary>
        /// The entry is found by the title stored in the item's item.json. The item must therefore
        /// appear on the first page of the default browse, which shows ten items.
        /// </summary>
        private static ModDetailScreen OpenDetails(GameHarness.ModWorld world, ulong id, ModManagerMainMenuScreen hub = null)
        {
            SteamWorkshopBrowserScreen browser = OpenBrowser(null, hub);
            WorkshopBrowserEntry entry = ShownEntries(browser).First(e => e.Title.text == SteamWorkshopItemTitle(id));
            return GameHarness.Press<ModDetailScreen>(entry.GetComponent<Selectable>());
        }

        private static string SteamWorkshopItemTitle(ulong id)
        {
            // The title is read from item.json in the folder named by the item's ID, under the
            // directory in the STEAM_STANDIN_WORKSHOP environment variable. If that variable is
            // unset, the null path makes Path.Combine throw.
            return Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(System.Environment.GetEnvironmentVariable("STEAM_STANDIN_WORKSHOP"), id.ToString(), "item.json")))["title"].ToString();
        }

        private static WorkshopBrowserEntry[] ShownEntries(SteamWorkshopBrowserScreen browser)
        {
            return browser.GetComponentsInChildren<WorkshopBrowserEntry>();
        }

        /// <summary>
        /// The item state is a bit mask, so only the Subscribed flag is tested. Installed or
        /// downloading flags do not affect the result.
        /// </summary>
        private static bool IsSubscribed(PublishedFileId_t id)
        {
            return ((EItemState)SteamUGC.GetItemState(id) & EItemState.k_EItemStateSubscribed) != 0;
        }

        private static void Subscribe(GameHarness.ModWorld world, ulong id)
        {
            // WriteAllText replaces the whole state.json, leaving exactly this one ID subscribed
            // and dropping any favourites or votes stored earlier.
            File.WriteAllText(Path.Combine(world.StoreDir, "state.json"), "{\"subscribed\": [" + id + "]}");
        }

        #endregion
    }
}
