/*
 * Opening screen of the controls tutorial. Pressing its first child selectable plays a chime and
 * moves the menu on to the tutorial screen. While the screen is shown, its own selectable is the
 * input root with the default child selected; releasing clears the root.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class ControlsTutorialIntro : MenuScreen {

//==============================================================================================================
//==============================================================================================================

  protected override void Awake () {
    base.Awake();

    Selectable thisSelectable = GetComponent<Selectable>();

    // Assumes at least one child exists; the handler uses the captured selectable to place the
    // chime at that child.
    thisSelectable.Children[0].OnInteract += delegate {
      MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", thisSelectable.Children[0].transform);

      Next();
      return false;
    };
  }

//==============================================================================================================
//==============================================================================================================

  public override void SetupSelection () {
    base.SetupSelection();

    KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
    KTInputManager.Instance.SelectRootDefault();
  }

  public override void ReleaseSelection () {
    base.ReleaseSelection();

    KTInputManager.Instance.RootSelectable = null;
  }

//==============================================================================================================
//==============================================================================================================

  protected void Next () {
    // Next only requests the transition; selection is released through ReleaseSelection when the
    // menu manager calls it.
    ParentMenuManager.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialScreen, MenuManager.TransitionType.Swap);
  }

//==============================================================================================================
}
