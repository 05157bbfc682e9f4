/*
 * Connects an InteractiveManualControls component to the second-screen manager's selectable
 * manager, interactive manual and current input devices at Start. Afterwards it enables that
 * component only while the second screen is in InteractiveManual mode.
 */
using System.Collections.Generic;
using InControl;
using log4net;
using UnityEngine;
using UnityEngine.Assertions;

public class SecondScreenControls : MonoBehaviour {
  protected static ILog logger = LogManager.GetLogger("Input");

  public InteractiveManualControls InteractiveManualControls;

  void Start () {
    InteractiveManualControls.SelectableManager = SecondScreenManager.Instance.SelectableManager;
    InteractiveManualControls.SetInteractiveManual(SecondScreenManager.Instance.InteractiveManualSecondScreen.InteractiveManual);
    InteractiveManualControls.ReplaceWithNewDevices(KTInputManager.CurrentSecondScreenDevices);
  }

  public void SetDevices(List<InputDevice> devices) {
    InteractiveManualControls.ReplaceWithNewDevices(devices);
  }

  /// <summary>
  /// Re-evaluated every frame, so a mode change takes effect on the next Update.
  /// </summary>
  void Update () {
    if (SecondScreenManager.Instance.CurrentMode == SecondScreenManager.SecondScreenModeEnum.InteractiveManual) {
      InteractiveManualControls.enabled = true;
    } else {
      InteractiveManualControls.enabled = false;
    }
  }
}
