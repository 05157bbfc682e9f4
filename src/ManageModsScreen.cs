/*
 * Lists installed and subscribed mods in pages of fourteen reused rows, where each mod can be
 * enabled, disabled or opened in detail. ManageModsScreen builds the rows once in Awake. Each time
 * it is enabled it reloads metadata, merges and sorts the mod lists and calls ShowMods. ShowMods
 * fills the rows for the current page, then SetupSelection rebuilds the controller navigation grid
 * from the active rows. Each ManageModEntry shows one mod and, for Workshop mods, polls Steam
 * every frame for download status.
 */
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using Assets.Scripts.Services;
using Assets.Scripts.Utility;
using Steamworks;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class ManageModEntry : MonoBehaviour
{
    public TextMeshProUGUI Title;

    public GameObject DownloadBar;

    public TextMeshProUGUI DownloadText;

    public RawImage PreviewImage;

    public GameObject ToggleButtonEnabled;
    public GameObject ToggleButtonDisabled;

    public Selectable ToggleButton;
    public Selectable ViewDetailsButton;

    protected ModInfo modInfo;
    protected Selectable selectable;

    protected void Awake()
    {
        selectable = GetComponent<Selectable>();

        ViewDetailsButton.OnInteract += ViewDetails;
        ToggleButton.OnInteract += ToggleMod;
    }

    private void OnDestroy() {
        // Stops any colour tween so its callback does not write to PreviewImage after this row is
        // gone.
        LeanTween.cancel(gameObject);
        PreviewImage.texture = null;
}

    public void SetData(ModInfo modInfo)
    {
        this.modInfo = modInfo;
        // Cancels a fade started for the previous mod, which would otherwise keep changing the
        // colour of the new preview.
        LeanTween.cancel(gameObject);

        Title.text = modInfo.Title;

        if (modInfo.ModSource == ModInfo.ModSourceEnum.Local)
        {
            Texture2D tex = ModManager.Instance.GetLocalPreviewTexture(modInfo);
            PreviewImage.color = Color.white;
            SteamWorkshopUtil.SetPreviewImagePreservingAspectRatio(PreviewImage, tex);
        }
        else if (modInfo.SteamInfo != null)
        {
            // Workshop previews start blank and black; OnPreviewTextureDownloaded fades them to
            // white once the texture arrives.
            PreviewImage.texture = null;
            PreviewImage.color = Color.black;
            SteamWorkshopRequestManager.Instance.GetPreviewTexture((PublishedFileId_t)modInfo.SteamInfo.PublishedFileID, modInfo.PreviewTextureURL, OnPreviewTextureDownloaded);
        }
        else
        {
            PreviewImage.texture = ModManager.Instance.PlaceHolderTexture;
            PreviewImage.color = Color.white;
        }

       // Only local mods are cleared here; Workshop rows get their download bar set each frame by
       // Update.
       if (modInfo.ModSource == ModInfo.ModSourceEnum.Local)
        {
            SetDownloadStatusTerm(string.Empty);
        }

        RefreshText();
    }

    private void OnPreviewTextureDownloaded(Texture2D texture, string previewURL)
    {
        // Rows are reused across pages, so a download may finish after this row shows another mod;
        // it is applied only if the URL still matches, and this != null uses Unity's
        // destroyed-object check.
        if (this != null && modInfo != null && previewURL == modInfo.PreviewTextureURL)
        {
            LeanTween.value(gameObject, (Color f) =>
            {
                PreviewImage.color = f;
            }, PreviewImage.color, Color.white, 0.15f);
            SteamWorkshopUtil.SetPreviewImagePreservingAspectRatio(PreviewImage, texture);
        }
    }

    protected bool ViewDetails()
    {
        ModManagerScreenManager.Instance.OpenModDetailScreen(modInfo);
        return false;
    }

    protected bool ToggleMod()
    {
        // Enabled state is stored as absence from ModManager's disabled list, keyed by file path,
        // so toggling adds or removes that path.
        bool enabled = ModManager.Instance.IsModEnabled(modInfo.FilePath);
        if (enabled)
        {
            ModManager.Instance.AddModToDisabledList(modInfo.FilePath);
        }
        else
        {
            ModManager.Instance.RemoveModFromDisabledList(modInfo.FilePath);
        }

        RefreshText();
        return false;
    }

    protected void RefreshText()
    {
        bool enabled = ModManager.Instance.IsModEnabled(modInfo.FilePath);
        ToggleButtonEnabled.SetActive(enabled);
        ToggleButtonDisabled.SetActive(!enabled);
    }

    protected void Update()
    {
        // Polls Steam every frame for Workshop mods; local mods keep the hidden bar that SetData
        // gave them.
        if (modInfo.ModSource == ModInfo.ModSourceEnum.SteamWorkshop)
        {
            EItemState state = (EItemState)SteamUGC.GetItemState(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID));
            // Downloading is checked first, so a downloading mod shows progress; otherwise an
            // uninstalled one shows the pending label and an installed one hides the bar.
            if ((state & EItemState.k_EItemStateDownloading) == EItemState.k_EItemStateDownloading)
            {
                SteamUGC.GetItemDownloadInfo(new PublishedFileId_t(modInfo.SteamInfo.PublishedFileID), out ulong punBytesDownloaded, out ulong punBytesTotal);

                DownloadBar.gameObject.SetActive(true);
                Util.SetTermForDownloadProgress(DownloadText.gameObject, punBytesDownloaded, punBytesTotal);
            }
            else if ((state & EItemState.k_EItemStateInstalled) != EItemState.k_EItemStateInstalled)
            {
                SetDownloadStatusTerm("ModManager/label_modStatusDownloadPending");
            }
            else
            {
                SetDownloadStatusTerm(string.Empty);
            }
        }

    }

    protected void SetDownloadStatusTerm(string statusTerm)
    {
        if (string.IsNullOrEmpty(statusTerm))
        {
            DownloadBar.gameObject.SetActive(false);
        }
        else
        {
            DownloadBar.gameObject.SetActive(true);
            Localization.SetTerm(statusTerm, DownloadText.gameObject);
        }
    }
}

public class ManageModsScreen : MenuScreen
{
    protected int NUM_ENTRIES_PER_PAGE = 14;
    public ManageModEntry InstalledModEntryPrefab;
    public TextMeshProUGUI Status;
    public GameObject ListLayoutParent;

    public Selectable NextButton;
    public Selectable PrevButton;

    public Selectable BackButton;

    protected Selectable selectable;
    protected List<ManageModEntry> entries;
    protected List<ModInfo> installedMods;
    protected List<ModInfo> allSubscribedMods;
    /// <summary>
    /// Index into fullListOfMods of the first row on the current page; ShowMods keeps it a multiple
    /// of NUM_ENTRIES_PER_PAGE.
    /// </summary>
    protected int startingEntryIndex;
    protected List<ModInfo> fullListOfMods;

    protected override void Awake()
    {
        base.Awake();
        selectable = GetComponent<Selectable>();

        PrevButton.OnInteract += PrevPage;
        NextButton.OnInteract += NextPage;
        BackButton.OnInteract += HandleBack;

        entries = new List<ManageModEntry>();
        for (int i = 0; i < NUM_ENTRIES_PER_PAGE; ++i)
        {
            var button = CreateButton();
            button.name = "entry_" + i;
            entries.Add(button);
        }

        // Runs before the rows are deactivated below, because GetComponentsInChildren without
        // arguments skips inactive objects.
        var buttons = GetComponentsInChildren<Selectable>();
        foreach (Selectable btn in buttons)
        {
            btn.OnCancel += HandleBack;
        }
        // Walking from the last row down with SetAsFirstSibling leaves rows 0 to 13 in order ahead
        // of any other children; all stay hidden until ShowMods fills them.
        for (int i = NUM_ENTRIES_PER_PAGE - 1; i >= 0; --i)
        {
            entries[i].transform.SetAsFirstSibling();
            entries[i].gameObject.SetActive(false);
        }

        gameObject.SetActive(false);
    }

    public void OnEnable()
    {
        ModManager.Instance.ReloadModMetaData();

        installedMods = ModManager.Instance.InstalledModInfos.Values.ToList();

        allSubscribedMods = AbstractServices.Instance.GetSubscribedMods();

        // Union drops mods found in both lists, as judged by ModInfo's equality, before sorting by
        // title.
        fullListOfMods = installedMods.Union(allSubscribedMods).ToList();
        fullListOfMods.Sort((a, b) => a.Title.CompareTo(b.Title));

        ShowMods();
    }

    protected ManageModEntry CreateButton()
    {
        ManageModEntry button = Instantiate<ManageModEntry>(InstalledModEntryPrefab, ListLayoutParent.transform);
        button.transform.localPosition = Vector3.zero;

        button.ToggleButton.Parent = selectable;
        button.ViewDetailsButton.Parent = selectable;

        return button;
    }

    public override void SetupSelection()
    {
        base.SetupSelection();

        List<Selectable> selectables = new List<Selectable>();

        // Count the number of active entries
        int activeEntries = 0;
        for (int i = 0; i < entries.Count; ++i)
        {
            if (entries[i].gameObject.activeSelf)
                activeEntries++;
        }

        // split make sure we space between columns in these cases.
        int halfTotalCount = (NUM_ENTRIES_PER_PAGE / 2);
        // ShowMods activates rows in order, so more than seven active rows means rows 0 to 6 are
        // all active and the grid needs two columns.
        bool anyRightColumnActive = (activeEntries > halfTotalCount);

        if (anyRightColumnActive)
        {
            // Four slots per row: row i pairs entry i with entry i + 7, and missing right entries
            // become two nulls. With ten active rows, rows 0 to 2 are full and rows 3 to 6 end in
            // nulls.
            selectable.ChildRowLength = 4;
            for (int i = 0; i < halfTotalCount; i++)
            {
                if (entries[i].gameObject.activeSelf)
                {
                    selectables.Add(entries[i].ToggleButton);
                    selectables.Add(entries[i].ViewDetailsButton);
                }

                int idx = i + halfTotalCount;
                if (entries[idx].gameObject.activeSelf)
                {
                    selectables.Add(entries[idx].ToggleButton);
                    selectables.Add(entries[idx].ViewDetailsButton);
                }
                else
                {
                    selectables.Add(null);
                    selectables.Add(null);
                }
            }
        }
        else
        {
            selectable.ChildRowLength = 2;
            for (int i = 0; i < entries.Count; i++)
            {
                if (entries[i].gameObject.activeSelf)
                {
                    selectables.Add(entries[i].ToggleButton);
                    selectables.Add(entries[i].ViewDetailsButton);
                }
            }
        }

        // When paging exists, both paging slots are always filled, with a button or a null, so
        // Prev and Next keep fixed grid positions.
        bool addedPagingToChildrens = HasPrevPage() || HasNextPage();
        if (HasPrevPage())
        {
            selectables.Add(PrevButton);
            PrevButton.gameObject.SetActive(true);
        }
        else
        {
            if (addedPagingToChildrens)
            {
                selectables.Add(null);
            }
            PrevButton.HandleDeselect(null);
            PrevButton.gameObject.SetActive(false);
        }

        if (HasNextPage())
        {
            selectables.Add(NextButton);
            NextButton.gameObject.SetActive(true);
        }
        else
        {
            if (addedPagingToChildrens)
            {
                selectables.Add(null);
            }
            NextButton.HandleDeselect(null);
            NextButton.gameObject.SetActive(false);
        }

        // In the four-wide grid Prev and Next fill only half a row, so two nulls complete it and
        // BackButton starts a new row.
        if (addedPagingToChildrens && anyRightColumnActive)
        {
            selectables.Add(null);
            selectables.Add(null);
        }

        selectables.Add(BackButton);

        selectable.Children = selectables.ToArray();
        selectable.Init();

        // Makes this screen the input root and selects its default child, which resets focus after
        // every page change.
        KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
        KTInputManager.Instance.SelectRootDefault();
    }

    protected void ShowMods()
    {
        int numMods = fullListOfMods.Count;
        // Clamps into the list, then rounds down to a page start. With 30 mods and index 20: 20
        // becomes 14, and the status reads 15 to 28 of 30.
        startingEntryIndex = Mathf.Clamp(startingEntryIndex, 0, numMods - 1);
        // Normalize startingEntryIndex to be multiple of NUM_ENTRIES_PER_PAGE
        startingEntryIndex = (startingEntryIndex / NUM_ENTRIES_PER_PAGE) * NUM_ENTRIES_PER_PAGE;
        int startNum = startingEntryIndex + 1;
        int endNum = Mathf.Min(numMods, startingEntryIndex + NUM_ENTRIES_PER_PAGE);

        if (numMods > 0)
        {
            Localization.SetTerm("ModManager/label_itemDisplay", Status.gameObject);
            Localization.SetParameter("START_NUM", startNum.ToString(), Status.gameObject);
            Localization.SetParameter("END_NUM", endNum.ToString(), Status.gameObject);
            Localization.SetParameter("TOTAL_NUM", numMods.ToString(), Status.gameObject);
        }
        else
        {
            Localization.SetTerm("ModManager/label_noInstalledMods", Status.gameObject);
        }

        for (int i = 0; i < entries.Count; ++i)
        {
            int index = startingEntryIndex + i;
            if (index < fullListOfMods.Count)
            {
                entries[i].gameObject.SetActive(true);
                entries[i].SetData(fullListOfMods[index]);
            }
            else
            {
                entries[i].gameObject.SetActive(false);
            }
        }

        // Messy UI code to force a layout refresh due to unity bug
        // https://issuetracker.unity3d.com/issues/vertical-layout-groups-with-child-size-does-not-update-when-the-activeselfness-of-a-child-element-is-changed-while-their-parent-is-inactive
        ListLayoutParent.SetActive(false);
        ListLayoutParent.SetActive(true);

        SetupSelection();
    }

    protected bool HasNextPage()
    {
        return startingEntryIndex + NUM_ENTRIES_PER_PAGE < fullListOfMods.Count;
    }

    protected bool NextPage()
    {
        if (HasNextPage())
        {
            // HasNextPage already ensures the sum is below the count, so the Min leaves it one
            // full page ahead.
            startingEntryIndex = Mathf.Min(fullListOfMods.Count - 1, startingEntryIndex + NUM_ENTRIES_PER_PAGE);
            ShowMods();

            // SetupSelection has just reset focus; on the last page NextButton is hidden, so focus
            // moves to PrevButton.
            if (!NextButton.gameObject.activeSelf && PrevButton.gameObject.activeSelf)
            {
                KTInputManager.Instance.Select(PrevButton);
            }
        }
        return false;
    }

    protected bool HasPrevPage()
    {
        // Because page starts are multiples of fourteen, this is true on every page after the
        // first.
        return startingEntryIndex > 1;
    }

    protected bool PrevPage()
    {
        if (HasPrevPage())
        {
            startingEntryIndex = Mathf.Max(0, startingEntryIndex - NUM_ENTRIES_PER_PAGE);
            ShowMods();

            if (!PrevButton.gameObject.activeSelf && NextButton.gameObject.activeSelf)
            {
                KTInputManager.Instance.Select(NextButton);
            }
        }

        return false;
    }

    protected bool HandleBack()
    {
        // Leaves the screen and drops any pending request to open a mod's detail screen.
        ParentMenuManager.PopScreen(null);
        ModManagerScreenManager.Instance.ClearModDetailRequest();
        return false;
    }
}
