/*
 * Drives the dossier menu object. Awake creates one instance of each page prefab as a child of
 * this object, initializes and hides them, and hooks pick-up, let-go and reset events to open and
 * close the cover. Opening tweens the cover open and shows the current page, or rebuilds the page
 * stack from PageToShowOnPickup when not in motion-control mode; closing tweens the cover shut and
 * hides every page once the tween ends. Pages are navigated as a stack: PushMenuPage shows a new
 * page on top and links its Selectable beneath the previous page's last selection, and
 * ExitCurrentPage pops back to the page below.
 */
using Assets.Scripts;
using Assets.Scripts.DossierMenu;
using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using BombGame;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using log4net;

public class MainMenu : MonoBehaviour
{
    protected static readonly ILog logger = LogManager.GetLogger(typeof(MainMenu));

    public Selectable Selectable { get; protected set; }
    public FloatingHoldable FloatingHoldable { get; protected set; }

    public SetupMenuPage SetupMenuPage { get; protected set; }
    public GameplayMenuPage GameplayMenuPage { get; protected set; }
    public OptionsMenuPage OptionsMenuPage { get; protected set; }
    public DemoMenuPage DemoMenuPage { get; protected set; }
    public CreditsMenuPage CreditsMenuPage { get; protected set; }
    public SoundMenuPage SoundMenuPage { get; protected set; }
    public GraphicsMenuPage GraphicsMenuPage { get; protected set; }
    public AccessibilityMenuPage AccessibilityMenuPage { get; protected set; }

    public TypewrittenText TitleText;
    public GameObject[] ObjectsToDisableOnClose;

    public GameObject Cover;
    /// <summary>
    /// Tracks whether the cover has been opened; it is set when a tween starts, not when it
    /// finishes.
    /// </summary>
    protected bool isOpen = false;

    public GameObject MenuEntryPrefab;
    public GameObject MenuEntryPlusMinusPrefab;
    public GameObject MenuEntryCurrentProfilePrefab;
    public Transform EntryAnchor;

    public CrosshairOccluder FrontPageOccluder;

    public SetupMenuPage SetupMenuPagePrefab;
    public GameplayMenuPage GameplayMenuPagePrefab;
    public OptionsMenuPage OptionsMenuPagePrefab;
    public DemoMenuPage DemoMenuPagePrefab;
    public CreditsMenuPage CreditsMenuPagePrefab;
    public SoundMenuPage SoundMenuPagePrefab;
    public GraphicsMenuPage GraphicsMenuPagePrefab;
    public AccessibilityMenuPage AccessibilityMenuPagePrefab;

    /// <summary>
    /// Page pushed when the menu is opened with an empty or reset stack.
    /// </summary>
    public MenuPageEnum PageToShowOnPickup;

    /// <summary>
    /// Euler angles for the cover's local rotation in the closed and open states.
    /// </summary>
    public Vector3 ClosedRotation = new Vector3(0, 0, 185);
    public Vector3 OpenRotation = new Vector3(0, 0, 350);

    public float CoverOpenTime = 0.3f;

    public bool InTitleMenu = false;

    [NonSerialized]
    public MenuManager ParentMenuManager;

    /// <summary>
    /// Every page instantiated in Awake; used to hide all pages at once.
    /// </summary>
    protected List<MenuPage> menuPages;
    
    /// <summary>
    /// The top of the stack is the page on screen; ExitCurrentPage never pops the bottom entry.
    /// </summary>
    protected Stack<MenuPage> pageStack = new Stack<MenuPage>();
    /// <summary>
    /// Last page shown; it is kept when the stack is not reset, so OpenCover can show it again.
    /// </summary>
    protected MenuPage currentPage;

    public void Awake()
    {
        FloatingHoldable = GetComponent<FloatingHoldable>();
        FloatingHoldable.OnLetGo += CloseCover;
        FloatingHoldable.OnReset += CloseCoverImmediately;

        Selectable = GetComponent<Selectable>();

        menuPages = new List<MenuPage>();

        // Pages are created at the origin and then reparented below with identity local
        // transforms.
        SetupMenuPage = Instantiate<SetupMenuPage>(SetupMenuPagePrefab, Vector3.zero, Quaternion.identity);
        menuPages.Add(SetupMenuPage);

        GameplayMenuPage = Instantiate<GameplayMenuPage>(GameplayMenuPagePrefab, Vector3.zero, Quaternion.identity);
        menuPages.Add(GameplayMenuPage);

        OptionsMenuPage = Instantiate<OptionsMenuPage>(OptionsMenuPagePrefab, Vector3.zero, Quaternion.identity);
        menuPages.Add(OptionsMenuPage);

        CreditsMenuPage = Instantiate<CreditsMenuPage>(CreditsMenuPagePrefab, Vector3.zero, Quaternion.identity);
        menuPages.Add(CreditsMenuPage);

        SoundMenuPage = Instantiate<SoundMenuPage>(SoundMenuPagePrefab, Vector3.zero, Quaternion.identity);
        menuPages.Add(SoundMenuPage);

        GraphicsMenuPage = Instantiate<GraphicsMenuPage>(GraphicsMenuPagePrefab, Vector3.zero, Quaternion.identity);
        menuPages.Add(GraphicsMenuPage);

        AccessibilityMenuPage = Instantiate<AccessibilityMenuPage>(AccessibilityMenuPagePrefab, Vector3.zero, Quaternion.identity);
        menuPages.Add(AccessibilityMenuPage);

        // The demo page exists only when the demo settings ask for it; otherwise DemoMenuPage
        // stays null.
        if (DemoManager.Instance.Settings.ShowDemoSettingsMenu)
        {
            DemoMenuPage = Instantiate<DemoMenuPage>(DemoMenuPagePrefab, Vector3.zero, Quaternion.identity);
            menuPages.Add(DemoMenuPage);
        }

        foreach (MenuPage page in menuPages)
        {
            page.transform.parent = transform;
            page.transform.localScale = Vector3.one;
            page.transform.localPosition = Vector3.zero;
            page.transform.localRotation = Quaternion.identity;

            // Parent is set before Initialize runs for each page.
            page.Parent = this;

            page.Initialize();
        }

        GetComponent<Selectable>().OnInteract += PickUp;

        // Starts closed with every page hidden, without a tween.
        CloseCoverImmediately();

        HideAllPages();
    }

    public void CloseCoverImmediately()
    {
        isOpen = false;
        Cover.transform.localRotation = Quaternion.Euler(ClosedRotation);
    }

    private void OnDestroy()
    {
        GetComponent<Selectable>().OnInteract -= PickUp;
        FloatingHoldable.OnLetGo -= CloseCover;
    }

    protected bool PickUp()
    {
        OpenCover();
        return true;
    }

    protected void OpenCover()
    {
        if(!isOpen)
        {
            // Cancels any tween still running on the cover, such as a close in progress, before
            // starting the open tween.
            LeanTween.cancel(Cover);
            LeanTween.rotateLocal(Cover, OpenRotation, CoverOpenTime).setEase(LeanTweenType.easeOutCubic);
            isOpen = true;
            FrontPageOccluder.gameObject.SetActive(true);
            
            ShowGameObjects();

            // Outside motion-control mode, the stack is cleared and the pickup page pushed, with
            // its title typed after the cover's open time. In motion-control mode, the previously
            // shown page is reactivated, and a fresh push happens only if no page has been shown
            // yet.
            if (ShouldResetContentsOnClose())
            {
                ClearMenuStack();
                PushMenuPage(PageToShowOnPickup, CoverOpenTime);
            }
            else if (currentPage != null)
            {
                TitleText.gameObject.SetActive(true);
                currentPage.gameObject.SetActive(true);
            }
            else
            {
                PushMenuPage(PageToShowOnPickup, CoverOpenTime);
            }
        }
    }

    protected void CloseCover()
    {
        if(isOpen)
        {
            // HideAllPages runs only when the close tween completes, so pages stay visible while
            // the cover swings shut.
            LeanTween.rotateLocal(Cover, ClosedRotation, CoverOpenTime).setEase(LeanTweenType.easeInCubic).setOnComplete(HideAllPages);
            isOpen = false;
            FrontPageOccluder.gameObject.SetActive(false);
        }
    }

    protected void HideAllPages()
    {
        TitleText.gameObject.SetActive(false);

        HideGameObjects();

        foreach (MenuPage page in menuPages)
        {
            page.gameObject.SetActive(false);
        }
    }

    protected void HideGameObjects()
    {
        if (ObjectsToDisableOnClose != null)
        {
            for (int i = 0; i < ObjectsToDisableOnClose.Length; i++)
            {
                if (ObjectsToDisableOnClose[i] != null)
                {
                    ObjectsToDisableOnClose[i].SetActive(false);
                }
            }
        }
    }

    protected void ShowGameObjects()
    {
        if (ObjectsToDisableOnClose != null)
        {
            for (int i = 0; i < ObjectsToDisableOnClose.Length; i++)
            {
                if (ObjectsToDisableOnClose[i] != null)
                {
                    ObjectsToDisableOnClose[i].SetActive(true);
                }
            }
        }
    }

    protected bool ShouldResetContentsOnClose()
    {
        return !KTInputManager.Instance.IsMotionControlMode();
    }

    /// <summary>
    /// Enum values without a case push nothing.
    /// </summary>
    public void PushMenuPage(MenuPageEnum page, float titleTypeDelay)
    {
        switch(page)
        {
            case MenuPageEnum.SetupMenu:
                AddMenuPage(SetupMenuPage, titleTypeDelay);
                break;
            case MenuPageEnum.GameplayMenu:
                AddMenuPage(GameplayMenuPage, titleTypeDelay);
                break;
            case MenuPageEnum.OptionsMenu:
                AddMenuPage(OptionsMenuPage, titleTypeDelay);
                break;
            case MenuPageEnum.CreditsMenu:
                AddMenuPage(CreditsMenuPage, titleTypeDelay);
                break;
            case MenuPageEnum.DemoMenu:
                AddMenuPage(DemoMenuPage, titleTypeDelay);
                break;
            case MenuPageEnum.SoundMenu:
                AddMenuPage(SoundMenuPage, titleTypeDelay);
                break;
            case MenuPageEnum.AccessibilityMenu:
                AddMenuPage(AccessibilityMenuPage, titleTypeDelay);
                break;
            case MenuPageEnum.GraphicsMenu:
                AddMenuPage(GraphicsMenuPage, titleTypeDelay);
                break;
        }
    }

    public void ClearMenuStack()
    {
        foreach(MenuPage page in menuPages)
        {
            page.gameObject.SetActive(false);
        }

        pageStack.Clear();
    }

    /// <summary>
    /// Leaves the bottom page in place, so nothing happens while only one page is on the stack;
    /// otherwise the revealed page is reactivated and Show is called on it again.
    /// </summary>
    public void ExitCurrentPage()
    {
        if(pageStack.Count > 1)
        {
            MenuPage oldMenu = pageStack.Pop();

            oldMenu.gameObject.SetActive(false);

            if (pageStack.Count > 0)
            {
                currentPage = pageStack.Peek();
                currentPage.gameObject.SetActive(true);
                currentPage.Show();
            }
        }
    }
    
    /// <summary>
    /// Hides every page, pushes and shows the new one with its title delayed by titleTypeDelay, and
    /// records it as currentPage.
    /// </summary>
    protected void AddMenuPage(MenuPage newMenuPage, float titleTypeDelay = 0)
    {
        foreach (MenuPage menuPage in menuPages)
        {
            menuPage.gameObject.SetActive(false);
        }

        MenuPage oldMenu = null;

        if (pageStack.Count > 0)
        {
            oldMenu = pageStack.Peek();
        }

        pageStack.Push(newMenuPage);
        newMenuPage.gameObject.SetActive(true);
        newMenuPage.Show(titleTypeDelay);
        currentPage = newMenuPage;

        // Only the first page on the stack becomes the child of this menu's Selectable; deeper
        // pages are instead parented to the selection on the page below that led to them.
        if (pageStack.Count == 1)
        {
            SetupSelectionHierarchy();
        }

        if (oldMenu != null)
        {
            newMenuPage.GetComponent<Selectable>().Parent = oldMenu.GetComponent<Selectable>().LastSelectedChild;
        }
    }

    protected void SetupSelectionHierarchy()
    {
        var currentMenu = pageStack.Peek();

        if (currentMenu != null)
        {
            // Replaces the children with just the stack's top page and points that page back at
            // this Selectable before Init is called.
            Selectable.Children = new Selectable[1] { currentMenu.GetComponent<Selectable>() };

            foreach (var selectable in Selectable.Children)
            {
                selectable.Parent = Selectable;
            }

            Selectable.Init();
        }
    }
}
