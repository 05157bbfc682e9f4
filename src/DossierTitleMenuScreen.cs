/*
 * Title menu screen that hosts a dossier MainMenu, created in Awake at DossierSpawn, placed under
 * BaseTrans and given scale-in and scale-out animations. The dossier's Selectable and this
 * screen's Selectable are linked as parent and only child. SetupSelection makes this screen the
 * input root and interacts with its default selection. Mode, set before EnterScreen, decides
 * placement: ControlsTutorialScreen copies ControlsScreenTransform's local pose onto BaseTrans and
 * turns Light off, while MenuManager applies AmbientLight. In each frame while selection is
 * active, if no floating holdable is held, the screen pops itself.
 */
using Assets.Scripts.DossierMenu;
using Assets.Scripts.Platform;
using AssetBundles;
using UnityEngine;

public class DossierTitleMenuScreen : MenuScreen
{
  public enum DossierMode
  {
    MenuManager,
    ControlsTutorialScreen
  }

  public MainMenu DossierMenuPrefab;
  public HoldableSpawnPoint DossierSpawn;
  public Color AmbientLight;
  public GameObject Light;
  public Transform BaseTrans;
  public Transform ControlsScreenTransform;

  [HideInInspector]
  public DossierMode Mode;

  protected bool justPutDownDossier;

  public MainMenu MainMenu { get; protected set; }

  protected override void Awake()
  {
    base.Awake();
    MainMenu = Instantiate(DossierMenuPrefab, DossierSpawn.transform.position, DossierSpawn.transform.rotation);
    // The link is set in both directions, here and at the end of Awake, where the dossier becomes
    // this screen's sole child.
    MainMenu.Selectable.Parent = GetComponent<Selectable>();
    MainMenu.transform.parent = BaseTrans;
    MainMenu.transform.localScale = Vector3.one;
    MainMenu.PageToShowOnPickup = Assets.Scripts.DossierMenu.MenuPageEnum.SetupMenu;
    MainMenu.InTitleMenu = true;
    // Assigned again in EnterScreen, so the dossier uses whichever manager this screen has at
    // entry time.
    MainMenu.ParentMenuManager = ParentMenuManager;
    var animIn = MainMenu.gameObject.AddComponent<MenuAnimateInLocalScaleDefaultEase>();
    animIn.TweenType = LeanTweenType.easeInQuad;
    animIn.WaitForComplete = false;
    var animOut = MainMenu.gameObject.AddComponent<MenuAnimateOutLocalScaleDefaultEase>();
    animOut.TweenType = LeanTweenType.easeOutQuad;
    GetComponent<Selectable>().Children = new Selectable[] {MainMenu.Selectable};
  }

  public override void EnterScreen(System.Action onComplete)
  {
    MainMenu.ParentMenuManager = ParentMenuManager;

    switch (Mode)
    {
      case DossierMode.ControlsTutorialScreen:
        BaseTrans.localPosition = ControlsScreenTransform.localPosition;
        BaseTrans.localScale = ControlsScreenTransform.localScale;
        BaseTrans.localRotation = ControlsScreenTransform.localRotation;
        break;
      default:
        RenderSettings.ambientLight = AmbientLight;
        DossierSpawn.HoldableTarget.AnimationIndex = -2;
        break;
    }

    MainMenu.FloatingHoldable.Initialize();
    MainMenu.FloatingHoldable.HoldableTarget = DossierSpawn.HoldableTarget;
    Light.SetActive(Mode != DossierMode.ControlsTutorialScreen);
    base.EnterScreen(onComplete);
  }

  public override void SetupSelection()
  {
    base.SetupSelection();
    KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
    KTInputManager.Instance.SelectRootDefault();
    KTInputManager.Instance.SelectableManager.HandleInteract();
  }

  protected override void Update()
  {
    base.Update();
    if (selectionActive)
    {
      if (KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable() == null)
      {
        // ReleaseSelection reads this flag to skip the camera reset in controls tutorial mode.
        justPutDownDossier = true;
        ParentMenuManager.PopScreen(null);
      }
      else if (AbstractPlatformUtil.Instance.AllowMenuHotkey() && KTInputManager.Instance.MenuHotkeyDown())
      {
        KTInputManager.Instance.HandleCancel();
      }
    }
  }

  public override void ReleaseSelection()
  {
    base.ReleaseSelection();
    KTInputManager.Instance.LetGo();
    KTInputManager.Instance.RootSelectable = null;
    // The camera animation target is reset in every case except controls tutorial mode after the
    // dossier has been put down.
    if (Mode != DossierMode.ControlsTutorialScreen || !justPutDownDossier)
    {
      SceneManager.Instance.UnlockState.SetCameraAnimationTarget(-1);
    }
  }
}
