/*
 * Final menu screen of the controls tutorial. Awake hooks the first child selectable, so pressing
 * it plays a chime and runs Finish. Finish releases input, records the tutorial and its mission as
 * completed in progression, and starts the unlock state's exit transition. While the screen is
 * shown, its own selectable is the input root. SetupText fills the non-VR text object from a
 * localization term.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class ControlsTutorialComplete : MenuScreen {

//==============================================================================================================
//==============================================================================================================

  public GameObject NonVRText;

//==============================================================================================================
//==============================================================================================================

  protected override void Awake () {
    base.Awake();

    Selectable thisSelectable = GetComponent<Selectable>();

    // Assumes the selectable has at least one child; Children[0] acts as this screen's button.
    thisSelectable.Children[0].OnInteract += delegate {
      MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", thisSelectable.Children[0].transform);

      Finish();
      return false;
    };

    SetupText();
  }

//==============================================================================================================
//==============================================================================================================

  public override void SetupSelection () {
    base.SetupSelection();

    // The root must be set before SelectRootDefault, which picks the default within that root.
    KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
    KTInputManager.Instance.SelectRootDefault();
  }

  public override void ReleaseSelection () {
    base.ReleaseSelection();

    KTInputManager.Instance.RootSelectable = null;
  }

//==============================================================================================================
//==============================================================================================================

  protected void Finish () {
    // Selection is released first so that no further presses reach this screen during the exit
    // transition.
    ReleaseSelection();

    Assets.Scripts.Progression.ProgressionManager.Instance.RecordHasCompletedControlsTutorial();
    Assets.Scripts.Progression.ProgressionManager.Instance.RecordBeatMission(Assets.Scripts.Missions.MissionManager.CONTROLS_TUTORIAL_MISSION_ID);

    SceneManager.Instance.UnlockState.ExitTransition();
  }

  /// <summary>
  /// Runs once from Awake, so the text reflects the localization at that time.
  /// </summary>
  protected void SetupText () {
    Localization.SetTerm("ControlsTutorial/CompleteTextNonVR", NonVRText);
  }

//==============================================================================================================
}
