/*
 * Builds the mod manager's main menu, whose three buttons open the workshop category screen, the
 * installed-mods screen, or the mod loading screen that returns to the game. Each button shows a
 * localised description while highlighted. The workshop button appears only when the services
 * object is the Steam one and Steam initialised, a choice fixed in Awake. Each frame, Update asks
 * Steam for the state of every subscribed workshop mod and shows how many are still downloading or
 * not yet installed.
 */
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using Assets.Scripts.Services;
using Assets.Scripts.Services.Steam;
using Steamworks;
using System.Collections.Generic;
using UnityEngine;

public class ModManagerMainMenuScreen : MenuScreen
{
    public Selectable SteamWorkshopBrowserButton;
    public Selectable ManageModsButton;
    public Selectable ReturnToGameButton;
    public GameObject DescriptionBox;
    public TMPro.TextMeshProUGUI DescriptionText;
    public TMPro.TextMeshProUGUI DownloadingStatus;

    protected Selectable selectable;
    protected bool showSteamWorkshopButton;

    protected override void Awake()
    {
        base.Awake();

        selectable = GetComponent<Selectable>();

        SteamWorkshopBrowserButton.OnInteract += HandleSteamWorkshop;
        SteamWorkshopBrowserButton.OnHighlight += () =>
        {
            SetDescriptionBoxTerm("ModManager/label_workshopDescription");
        };

        ManageModsButton.OnInteract += HandleManageMods;
        ManageModsButton.OnHighlight += () =>
        {
            SetDescriptionBoxTerm("ModManager/label_manageModsDescription");
        };

        ReturnToGameButton.OnInteract += HandleReturnToGame;
        ReturnToGameButton.OnHighlight += () =>
        {
            SetDescriptionBoxTerm("ModManager/label_closeModManagerDescription");
        };

        // Decided once here; SetupSelection reads the same flag, so a hidden workshop button also
        // stays out of navigation.
        if (AbstractServices.Instance is ServicesSteam)
        {
            this.showSteamWorkshopButton = SteamManager.Initialized;
        }
        else
        {
            this.showSteamWorkshopButton = false;
        }

        this.SteamWorkshopBrowserButton.gameObject.SetActive(showSteamWorkshopButton);

        // Starts hidden; the first highlight sets a term and shows it.
        DescriptionBox.SetActive(false);
    }

    public override void SetupSelection()
    {
        base.SetupSelection();

        List<Selectable> children = new List<Selectable>();
        if (showSteamWorkshopButton)
        {
            children.Add(SteamWorkshopBrowserButton);
        }
        else
        {
            // A null keeps the workshop slot occupied, so the other two buttons hold the same
            // positions in the navigation list whether or not the workshop button exists.
            children.Add(null);
        }
        
        children.Add(ManageModsButton);
        children.Add(ReturnToGameButton);

        selectable.Children = children.ToArray();
        selectable.Init();

        // Hands input to this menu's root and selects its default child; ReleaseSelection clears
        // the root again.
        KTInputManager.Instance.RootSelectable = this.GetComponent<Selectable>();
        KTInputManager.Instance.SelectRootDefault();
    }

    public override void ReleaseSelection()
    {
        base.ReleaseSelection();
        KTInputManager.Instance.RootSelectable = null;
    }

    protected bool HandleSteamWorkshop()
    {
        logger.Info("HandleSteamWorkshop");

        ModManagerScreenManager.Instance.OpenSteamWorkshopCategorySelectScreen();
        return false;
    }

    protected bool HandleManageMods()
    {
        logger.Info("HandleManageMods");
        ModManagerScreenManager.Instance.OpenManageInstalledModsScreen();
        return false;
    }

    protected bool HandleReturnToGame()
    {
        logger.Info("HandleReturnToGame");

        // Selection is released before the transition so the input root no longer points at this
        // menu while the next screen loads.
        this.ReleaseSelection();
        ModManagerScreenManager.Instance.OpenModLoadingScreenAndReturnToGame();

        return false;
    }

    protected void SetDescriptionBoxTerm(string term)
    {
        Localization.SetTerm(term, DescriptionText.gameObject);
        // A null or empty term hides the box instead of showing a blank one.
        DescriptionBox.SetActive(!string.IsNullOrEmpty(term));
    }

    protected override void Update()
    {
        base.Update();

        // Checked every frame so the count follows downloads as they progress; without Steam
        // services the status is never updated.
        if (AbstractServices.Instance is ServicesSteam && SteamManager.Initialized)
        {
            int pendingSteamWorkshopMods = 0;
            List<ModInfo> subscribedMods = AbstractServices.Instance.GetSubscribedMods();
            foreach (ModInfo modInfo in subscribedMods)
            {
                if (modInfo != null && modInfo.ModSource == ModInfo.ModSourceEnum.SteamWorkshop)
                {
                    // A mod counts as pending if its state has the downloading or download-pending
                    // flag, or lacks the installed flag. For example, subscribed plus installed is
                    // not counted, while subscribed alone is.
                    var itemState = (EItemState)SteamUGC.GetItemState(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID));

                    // downloading, pending download, not installed
                    if (((itemState & EItemState.k_EItemStateDownloading) == EItemState.k_EItemStateDownloading) ||
                        ((itemState & EItemState.k_EItemStateDownloadPending) == EItemState.k_EItemStateDownloadPending) ||
                        ((itemState & EItemState.k_EItemStateInstalled) != EItemState.k_EItemStateInstalled))
                    {
                        pendingSteamWorkshopMods++;
                    }
                }
            }

            // With zero pending the label is hidden; otherwise the count fills the PENDING_COUNT
            // parameter of its localised text.
            if (pendingSteamWorkshopMods > 0)
            {
                DownloadingStatus.gameObject.SetActive(true);
                Localization.SetParameter("PENDING_COUNT", pendingSteamWorkshopMods.ToString(), DownloadingStatus.gameObject);
            }
            else
            {
                DownloadingStatus.gameObject.SetActive(false);
            }
        }
    }
}
