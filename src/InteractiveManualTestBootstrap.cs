/*
 * Wires an interactive manual and its controls to a shared selectable manager, then each frame
 * hands the controls whichever input source was just used.
 */
using InControl;
using UnityEngine;
public class InteractiveManualTestBootstrap : MonoBehaviour
{
    public InteractiveManual InteractiveManual;
    public SelectableManager SelectableManager;
    public InteractiveManualControls InteractiveManualControls;
    // Use this for initialization
    public void Awake()
    {
        // Awake runs before Start, so SetInteractiveManual in Start sees the manager already
        // assigned on both.
        this.InteractiveManual.SelectableManager = this.SelectableManager;
        this.InteractiveManualControls.SelectableManager = this.SelectableManager;
    }
    public void Start()
    {
       this.InteractiveManualControls.SetInteractiveManual(this.InteractiveManual);
    }

    // Update is called once per frame
    void Update()
    {
        // While any key is held the controls get InControl's null device every frame; a controller
        // button counts only when no key is down.
        if (InputManager.AnyKeyIsPressed)
        {
            InteractiveManualControls.ReplaceWithNewDevices(new System.Collections.Generic.List<InputDevice> { InputDevice.Null });
        }
        else if (InputManager.ActiveDevice.AnyButton.WasPressed)
        {
            InteractiveManualControls.ReplaceWithNewDevices(new System.Collections.Generic.List<InputDevice> { InputManager.ActiveDevice });
        }
       
    }
}
