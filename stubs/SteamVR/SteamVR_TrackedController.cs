// Stand-in for SteamVR_TrackedController (SteamVR plug-in): a controller's buttons and click events; no controller is connected, so nothing is pressed and no event fires.
using UnityEngine;

public class SteamVR_TrackedController : MonoBehaviour
{
    public uint controllerIndex;
    public bool menuPressed;
    public bool padPressed;
    public bool gripped;

    public event ClickedEventHandler MenuButtonClicked;
    public event ClickedEventHandler MenuButtonUnclicked;
    public event ClickedEventHandler TriggerClicked;
    public event ClickedEventHandler TriggerUnclicked;
    public event ClickedEventHandler PadClicked;
}
