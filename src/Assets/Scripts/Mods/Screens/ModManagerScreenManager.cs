/*
 * Routes every mod-manager screen change through MenuManager. The warning, loading,
 * manual-instruction and main-menu screens open with Swap, and the rest open with PushAndReplace.
 * Screens that need data are loaded first, filled through their setter, and only then transitioned
 * to. Local mods open their detail screen at once. Steam Workshop mods first request details
 * asynchronously, and currentModDetailRequest remembers which mod is awaited so the callback can
 * drop responses that were cleared or superseded.
 */
using Steamworks;
using log4net;

namespace Assets.Scripts.Mods.Screens
{
    public class ModManagerScreenManager
    {
        private static log4net.ILog logger;
        
        /// <summary>
        /// Created on the first read of Instance and reused afterwards; only this class assigns it.
        /// </summary>
        private static ModManagerScreenManager instance;
        public static ModManagerScreenManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ModManagerScreenManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Runs before the class is first used, so logger is ready for the callback's debug
        /// messages.
        /// </summary>
        static ModManagerScreenManager()
        {
            logger = LogManager.GetLogger(typeof(ModManagerScreenManager));
        }

        /// <summary>
        /// The mod whose workshop details are awaited, or null when none is pending.
        /// OpenModDetailScreen sets it, and the detail transition or ClearModDetailRequest clears
        /// it. The workshop callback reads it to decide whether a response still matters.
        /// </summary>
        protected ModInfo currentModDetailRequest;
        public void ClearModDetailRequest()
        {
            this.currentModDetailRequest = null;
        }

        /// <summary>
        /// When canSkipWarning is true the warning is bypassed and the loading screen opens
        /// directly; otherwise ModWarningScreen decides what follows.
        /// </summary>
        public void OpenInitialScreen(bool canSkipWarning)
        {
            if (canSkipWarning)
            {
                MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ModManagerLoadingScreen, MenuManager.TransitionType.Swap);
            }
            else
            {
                // Warning screen
                MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ModWarningScreen, MenuManager.TransitionType.Swap);
            }
        }

        public void OpenModManagerLoadingScreen()
        {
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ModManagerLoadingScreen, MenuManager.TransitionType.Swap);
        }

        public void OpenModManualInstructionScreen()
        {
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ModManagerManualInstructionScreen, MenuManager.TransitionType.Swap);
        }

        public void OpenMainMenuScreen()
        {
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ModManagerMainMenu, MenuManager.TransitionType.Swap);
        }

        /// <summary>
        /// Local mods need no fetch and go straight to the detail screen; workshop mods start a
        /// details request whose callback does the transition; any other source is ignored.
        /// </summary>
        public void OpenModDetailScreen(ModInfo modInfo)
        {
            switch (modInfo.ModSource)
            {
                case ModInfo.ModSourceEnum.Local:
                    this.TransitionToModDetailScreen(modInfo);
                    break;
                case ModInfo.ModSourceEnum.SteamWorkshop:
                    // Reference comparison: pressing the same ModInfo again while its request is
                    // pending starts nothing new. Choosing another mod replaces the pending one,
                    // so the earlier response will be dropped by the callback.
                    if (currentModDetailRequest != modInfo)
                    {
                        // So that can see recently changes in childitems.
                        if (modInfo.SteamInfo.ChildItems.Count > 0)
                        {
                            SteamWorkshopRequestManager.Instance.InvalidateCache(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID));
                        }
                        currentModDetailRequest = modInfo;
                        SteamWorkshopRequestManager.Instance.RequestModDetails(modInfo.SteamInfo.PublishedFileID, HandleRequestModDetailsFromSteamWorkshop);
                    }
                    break;
                default:
                    break;
            }
        }

        protected void TransitionToModDetailScreen(ModInfo modInfo)
        {
            // The screen is loaded and given its data before the transition so it is populated
            // when it appears; clearing the request afterwards marks nothing as pending.
            ModDetailScreen modDetailScreen = (MenuManager.Instance.LoadScreen(MenuManager.ScreenType.ModDetail) as ModDetailScreen);
            modDetailScreen.SetData(modInfo);
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ModDetail, MenuManager.TransitionType.PushAndReplace);
            currentModDetailRequest = null;
        }

        /// <summary>
        /// Checks run in order: a cleared request is handled first, then a reply for a different ID
        /// than the one now awaited is dropped, and only a non-null result with k_EResultOK opens
        /// the detail screen. If the user asks for mod 100 and then mod 200, the reply for 100 is
        /// logged and ignored while 200 still opens. A null modInfo with a pending request, or any
        /// other result code, reaches the error screen.
        /// </summary>
        protected void HandleRequestModDetailsFromSteamWorkshop(EResult result, ModInfo modInfo)
        {
            if (currentModDetailRequest == null)
            {
                logger.DebugFormat("Received mod details for {0}, but request to view details has since been cleared. Ignoring screen transition.", modInfo != null ? modInfo.SteamInfo.PublishedFileID.ToString() : "null");
            }
            else if (modInfo != null && modInfo.SteamInfo.PublishedFileID != currentModDetailRequest.SteamInfo.PublishedFileID)
            {
                logger.DebugFormat("Received mod details for {0}, but a more recent request was made to view different details ({1}). Ignoring screen transition.", modInfo.SteamInfo.PublishedFileID, currentModDetailRequest.SteamInfo.PublishedFileID);
            }
            else if (modInfo != null && result == EResult.k_EResultOK)
            {
                this.TransitionToModDetailScreen(modInfo);
            }
            else
            {
                this.OpenErrorScreen(SteamWorkshopUtil.ERROR_TERM, result);
            }
        }

        public void OpenSteamWorkshopCategorySelectScreen()
        {
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.SteamWorkshopCategorySelect, MenuManager.TransitionType.PushAndReplace);
        }

        /// <summary>
        /// Configure sets the title and item type on the loaded screen before it is shown; the
        /// browser runs its first query once its entry completes.
        /// </summary>
        public void OpenSteamWorkshopBrowserScreen(bool showCollections = false)
        {
            SteamWorkshopBrowserScreen screen = (MenuManager.Instance.LoadScreen(MenuManager.ScreenType.SteamWorkshopBrowser) as SteamWorkshopBrowserScreen);
            screen.Configure(showCollections);
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.SteamWorkshopBrowser, MenuManager.TransitionType.PushAndReplace);
        }

        public void OpenManageInstalledModsScreen()
        {
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ManageInstalledMods, MenuManager.TransitionType.PushAndReplace);
        }

        public void OpenModLoadingScreenAndReturnToGame()
        {
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ModLoadingScreen, MenuManager.TransitionType.PushAndReplace);
        }

        /// <summary>
        /// A null modInfo produces the error screen with k_EResultFail instead of an empty popup.
        /// </summary>
        public void OpenSteamWorkshopChildItemsPopup(ModInfo modInfo)
        {
            if (modInfo != null)
            {
                SteamWorkshopChildItemsPopup screen = (MenuManager.Instance.LoadScreen(MenuManager.ScreenType.SteamWorkshopChildItemsPopup) as SteamWorkshopChildItemsPopup);
                screen.SetData(modInfo);
                MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.SteamWorkshopChildItemsPopup, MenuManager.TransitionType.PushAndReplace);
            }
            else
            {
                this.OpenErrorScreen(SteamWorkshopUtil.ERROR_TERM, EResult.k_EResultFail);
            }
        }

        /// <summary>
        /// The EResult is turned into display text by SteamWorkshopUtil.EResultToString and handed
        /// to the error screen along with the localisation term.
        /// </summary>
        public void OpenErrorScreen(string errorTerm, EResult result)
        {
            ModManagerErrorScreen screen = (MenuManager.Instance.LoadScreen(MenuManager.ScreenType.ModManagerErrorScreen) as ModManagerErrorScreen);
            screen.SetData(errorTerm, SteamWorkshopUtil.EResultToString(result));
            MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ModManagerErrorScreen, MenuManager.TransitionType.PushAndReplace);
        }
    }
}
