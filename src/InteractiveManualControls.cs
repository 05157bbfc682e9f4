/*
 * Turns controller and keyboard input into interactive-manual navigation. Each input device gets
 * its own action set with default bindings, kept in a dictionary keyed by device. InputDevice.Null
 * stands for keyboard input and is restored whenever the dictionary would become empty.
 * ReplaceWithNewDevices syncs the dictionary to a given device list and, the first time a real
 * device arrives, pauses Update for two end-of-frame waits. Each frame, Update reads every
 * device's actions and sends direction and select to the SelectableManager, and paging, zoom, pan
 * and view changes to the manual's current view. The help overlay, when open, takes priority.
 */
using UnityEngine;
using System.Collections;
using InControl;
using Assets.Scripts.Input;
using System.Collections.Generic;
using Assets.Scripts.Platform;

public class InteractiveManualControls : MonoBehaviour
{
    public SelectableManager SelectableManager;
    public InteractiveManual InteractiveManual;
    /// <summary>
    /// Holds one entry per device. RemoveDevice never leaves it empty.
    /// </summary>
    protected Dictionary<InputDevice, DeviceActionsAndData> devices;
    /// <summary>
    /// This stays true once any device has been added, so the startup pause below happens only
    /// once.
    /// </summary>
    protected bool firstDeviceAssigned;
    /// <summary>
    /// While true, Update does nothing. It is set only on the first device addition and cleared by
    /// the coroutine.
    /// </summary>
    protected bool waitAfterFirstDevice;

    /// <summary>
    /// Holds the set most recently built by CreateActionsAndData, whichever device it belongs to.
    /// Update uses its own local variables instead.
    /// </summary>
    private InteractiveManualActions actions;

    /// <summary>
    /// This is the zoom rate per second at full trigger. For example, a trigger at 0.8 over a 0.016
    /// s frame with factor 2 zooms by 0.0256.
    /// </summary>
    public float ZoomScaleFactor = 2;
    /// <summary>
    /// Trigger values at or below this produce no zoom.
    /// </summary>
    public float ZoomThreshold = 0.2f;
    /// <summary>
    /// This scales pan speed, and half of it bounds each pan component per frame; the default gives
    /// ±0.75.
    /// </summary>
    public float PanScaleFactor = 1.5f;

    protected static log4net.ILog logger = log4net.LogManager.GetLogger("Input");

    protected class DeviceActionsAndData
    {
        public InteractiveManualActions actions;
        /// <summary>
        /// Holds the last direction read for this device, so a held stick selects only once per
        /// change.
        /// </summary>
        public BombGame.Direction currentDirection;
    }

    private void Awake()
    {
        // Create a list of devices. The null device is for people pressing keyboard keys
        // (Only when game is focused)
        devices = new Dictionary<InputDevice, DeviceActionsAndData>();
        // The keyboard entry exists before any controller is assigned.
        devices.Add(InputDevice.Null, CreateActionsAndData(InputDevice.Null));
    }

    /// <summary>
    /// Besides returning the new set, this overwrites the actions field.
    /// </summary>
    protected DeviceActionsAndData CreateActionsAndData(InputDevice device)
    {
        actions = new InteractiveManualActions();

        // Setup our button bindings for our actions. Each action can have multiple bindings,
        // so bindings for each on the same input will add them.
        actions.ChangeSelectionLeft.AddDefaultBinding(InputControlType.DPadLeft);
        // The left stick is bound to selection here and to Pan further down, so one push can do
        // both.
        actions.ChangeSelectionLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
        actions.ChangeSelectionUp.AddDefaultBinding(InputControlType.DPadUp);
        actions.ChangeSelectionUp.AddDefaultBinding(InputControlType.LeftStickUp);
        actions.ChangeSelectionRight.AddDefaultBinding(InputControlType.DPadRight);
        actions.ChangeSelectionRight.AddDefaultBinding(InputControlType.LeftStickRight);
        actions.ChangeSelectionDown.AddDefaultBinding(InputControlType.DPadDown);
        actions.ChangeSelectionDown.AddDefaultBinding(InputControlType.LeftStickDown);
        actions.PreviousPage.AddDefaultBinding(InputControlType.LeftBumper);
        actions.NextPage.AddDefaultBinding(InputControlType.RightBumper);
        // When the platform swaps buttons, Action2 selects and Action1 deselects; otherwise the
        // reverse.
        InputControlType selectControl = AbstractPlatformUtil.Instance.SwapControllerButtons() ? InputControlType.Action2 : InputControlType.Action1;
        InputControlType deselectControl = AbstractPlatformUtil.Instance.SwapControllerButtons() ? InputControlType.Action1 : InputControlType.Action2;

        actions.Select.AddDefaultBinding(selectControl);
        actions.Deselect.AddDefaultBinding(deselectControl);
        actions.ZoomIn.AddDefaultBinding(InputControlType.RightTrigger);
        actions.ZoomOut.AddDefaultBinding(InputControlType.LeftTrigger);
        actions.PanLeft.AddDefaultBinding(InputControlType.RightStickLeft);
        actions.PanUp.AddDefaultBinding(InputControlType.RightStickUp);
        actions.PanRight.AddDefaultBinding(InputControlType.RightStickRight);
        actions.PanDown.AddDefaultBinding(InputControlType.RightStickDown);
        actions.PanLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
        actions.PanUp.AddDefaultBinding(InputControlType.LeftStickUp);
        actions.PanRight.AddDefaultBinding(InputControlType.LeftStickRight);
        actions.PanDown.AddDefaultBinding(InputControlType.LeftStickDown);
        // When horizontal panning is not allowed, D-pad up and down also pan vertically, in
        // addition to changing selection.
        if (!InteractiveManualLargePageView.AllowHorizontalPanning)
        {
            actions.PanUp.AddDefaultBinding(InputControlType.DPadUp);
            actions.PanDown.AddDefaultBinding(InputControlType.DPadDown);
        }
        actions.ToggleSideBySideView.AddDefaultBinding(InputControlType.Action4);
        actions.ToggleHelp.AddDefaultBinding(InputControlType.Start);
        actions.ToggleHelp.AddDefaultBinding(InputControlType.Options);
        actions.ToggleHelp.AddDefaultBinding(InputControlType.Plus);
        actions.ToggleHelp.AddDefaultBinding(InputControlType.Menu);
        actions.ToggleHelp.AddDefaultBinding(InputControlType.View);

        // These keyboard bindings are added to every device's set when supported, not only to the
        // Null one.
        if (AbstractPlatformUtil.Instance.IsKeyboardInteractiveManualSupported())
        {
            actions.ChangeSelectionLeft.AddDefaultBinding(Key.LeftArrow);
            actions.ChangeSelectionUp.AddDefaultBinding(Key.UpArrow);
            actions.ChangeSelectionRight.AddDefaultBinding(Key.RightArrow);
            actions.ChangeSelectionDown.AddDefaultBinding(Key.DownArrow);
            actions.Select.AddDefaultBinding(Key.Space);
            actions.Select.AddDefaultBinding(Key.Return);
            actions.Deselect.AddDefaultBinding(Key.Backspace);
            actions.ZoomIn.AddDefaultBinding(Key.Equals);
            actions.ZoomIn.AddDefaultBinding(Key.PadPlus);
            actions.ZoomOut.AddDefaultBinding(Key.Minus);
            actions.ZoomOut.AddDefaultBinding(Key.PadMinus);
            actions.PanUp.AddDefaultBinding(Key.UpArrow);
            actions.PanDown.AddDefaultBinding(Key.DownArrow);
            actions.ToggleSideBySideView.AddDefaultBinding(Key.T);
            actions.ToggleHelp.AddDefaultBinding(Key.F1);
        }

        // Assign the current device to the action.
        actions.Device = device;

        // Save this device and track it's data.
        return new DeviceActionsAndData()
        {
            actions = actions,
        };
    }

    public void SetInteractiveManual(InteractiveManual manual)
    {
        this.InteractiveManual = manual;
    }

    /// <summary>
    /// Returns true only for a device not yet present; duplicates are ignored.
    /// </summary>
    protected bool AddDevice(InputDevice device)
    {
        if (!devices.ContainsKey(device))
        {
            devices.Add(device, CreateActionsAndData(device));
            return true;
        }
        return false;
    }

    protected void RemoveDevice(InputDevice device)
    {
        if (devices.ContainsKey(device))
        {
            // The set is pointed at Null and destroyed before its entry is dropped.
            InteractiveManualActions actions = devices[device].actions;
            actions.Device = InputDevice.Null;
            actions.Destroy();

            devices.Remove(device);
        }

        // Removing the last entry, even Null itself, triggers a fresh Null keyboard entry.
        if (devices.Count == 0)
        {
            devices.Add(InputDevice.Null, CreateActionsAndData(InputDevice.Null));
        }
    }

    /// <summary>
    /// Removals are collected first because the dictionary cannot change while its keys are
    /// enumerated. Additions run before removals. For example, with {Null} and a list holding one
    /// pad, the pad is added and then Null is removed, leaving just the pad. An empty list removes
    /// everything, and the final removal re-adds Null.
    /// </summary>
    public void ReplaceWithNewDevices(List<InputDevice> newDevices)
    {
        bool foundNewDevice = false;

        List<InputDevice> removedDevices = new List<InputDevice>();
        foreach (InputDevice d in devices.Keys)
        {
            if (!newDevices.Contains(d))
            {
                removedDevices.Add(d);
            }
        }

        foreach (InputDevice newDevice in newDevices)
        {
            bool added = AddDevice(newDevice);
            if (added)
            {
                foundNewDevice = true;
            }
        }

        foreach (InputDevice d in removedDevices)
        {
            RemoveDevice(d);
        }

        if (foundNewDevice)
        {
            if (!firstDeviceAssigned)
            {
                waitAfterFirstDevice = true;
            }
            firstDeviceAssigned = true;
            // Later device changes start the coroutine too, but it returns immediately because
            // waitAfterFirstDevice is false.
            StartCoroutine(WaitAfterDeviceChange());
        }

        // This runs after the dictionary is final, so help prompts match the devices that remain.
        RefreshHelpVisuals();

        // Only the set held in the actions field has its input state cleared.
        actions.ClearInputState();
    }

    /// <summary>
    /// The keys are copied first because RemoveDevice edits the dictionary. The result is a single
    /// fresh Null entry.
    /// </summary>
    public void RemoveAllDevices()
    {
        List<InputDevice> tempDevices = new List<InputDevice>(devices.Keys);
        foreach (InputDevice d in tempDevices)
        {
            RemoveDevice(d);
        }
    }

    protected IEnumerator WaitAfterDeviceChange()
    {
        if (waitAfterFirstDevice)
        {
            // Update returns early until both end-of-frame waits have passed.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            waitAfterFirstDevice = false;
        }
    }

    private void Update()
    {
        if (waitAfterFirstDevice)
        {
            return;
        }

        if (InteractiveManual == null)
        {
            return;
        }

        // While help is shown, ToggleHelp or Deselect from any device toggles it, and all other
        // input is ignored that frame.
        if (InteractiveManual.IsHelpOverlayEnabled())
        {
            // If we can't figure out who pressed, allow all of them!
            foreach (KeyValuePair<InputDevice, DeviceActionsAndData> actionsAndDevice in devices)
            {
                InteractiveManualActions actions = actionsAndDevice.Value.actions;
                if (actions.ToggleHelp.WasPressed || actions.Deselect.WasPressed)
                {
                    InteractiveManual.ToggleHelpOverlay();
                }
            }
            return;
        }

        // No manual input is handled while the loading overlay is visible.
        if (LoadingOverlay.Instance.IsVisible)
        {
            return;
        }

        // Without a current selectable parent there is nothing to navigate, so no input is read.
        if (SelectableManager.GetCurrentParent() == null)
        {
            return;
        }

        bool shouldRemoveAllDevices = false;

        foreach (KeyValuePair<InputDevice, DeviceActionsAndData> actionsAndDevice in devices)
        {
            InteractiveManualActions actions = actionsAndDevice.Value.actions;

            float selectionVertical = actions.ChangeSelection.Y;
            float selectionHorizontal = actions.ChangeSelection.X;
            BombGame.Direction direction = InputUtil.GetDirection(selectionVertical, selectionHorizontal);

            // Selection moves only when the direction changes to something other than None.
            // Holding Up moves once; releasing to None and pushing Up again moves again.
            if (direction != actionsAndDevice.Value.currentDirection && direction != BombGame.Direction.None)
            {
                SelectableManager.HandleDirectionChange(direction, false);
                logger.DebugFormat("Selecting based on direction input (dir: {0}, curDir: {1})", direction, actionsAndDevice.Value.currentDirection);
            }

            actionsAndDevice.Value.currentDirection = direction;

            // Handle Select/Deselect:
            if (actions.Select.WasPressed)
            {
                // Select is handled in every view, before the view-specific input.
                SelectableManager.HandleInteract();
            }

            switch (InteractiveManual.CurrentView)
            {
                case InteractiveManual.ViewEnum.LargePages:
                    // Handle Changing pages:
                    if (actions.PreviousPage.WasPressed)
                    {
                        InteractiveManual.LargePageView.PreviousPage();
                    }
                    else if (actions.NextPage.WasPressed)
                    {
                        InteractiveManual.LargePageView.NextPage();
                    }
                    else if (actions.Deselect.WasPressed)
                    {
                        InteractiveManual.LargePageView.SwitchToGridView();
                    }
                    else if (actions.ZoomIn.Value > ZoomThreshold)
                    {
                        InteractiveManual.LargePageView.Zoom(actions.ZoomIn.Value * Time.deltaTime * ZoomScaleFactor);
                    }
                    else if (actions.ZoomOut.Value > ZoomThreshold)
                    {
                        InteractiveManual.LargePageView.Zoom(-actions.ZoomOut.Value * Time.deltaTime * ZoomScaleFactor);
                    }
                    else if (actions.ToggleSideBySideView.WasPressed)
                    {
                        InteractiveManual.LargePageView.ToggleSideBySideView();
                    }
                    else if (actions.ToggleHelp.WasPressed)
                    {
                        InteractiveManual.ToggleHelpOverlay();
                    }
                    // A combined stick length of 0.1 or less is treated as no pan.
                    if (actions.Pan.Value.magnitude > 0.1f)
                    {
                        // Each component is scaled by frame time and PanScaleFactor, then clamped.
                        // Y is negated so pushing up gives a negative y.
                        float x = Mathf.Clamp(actions.Pan.X * Time.deltaTime * PanScaleFactor, -PanScaleFactor * 0.5f, PanScaleFactor * 0.5f);
                        float y = Mathf.Clamp(-actions.Pan.Y * Time.deltaTime * PanScaleFactor, -PanScaleFactor * 0.5f, PanScaleFactor * 0.5f);

                        // Panning happens only when vertical movement dominates. An x of 0.01 with
                        // a y of -0.02 pans; an x of 0.02 with a y of 0.01, or equal sizes, does
                        // not.
                        if (Mathf.Abs(x) < Mathf.Abs(y))
                        {
                            InteractiveManual.LargePageView.Pan(new Vector2(x, y));
                        }
                    }
                    break;
                case InteractiveManual.ViewEnum.GridView:
                    if (actions.ToggleHelp.WasPressed)
                    {
                        InteractiveManual.ToggleHelpOverlay();
                    }
                    else if (actions.Deselect.WasPressed && 
                             !AbstractPlatformUtil.Instance.IsVRMode() && 
                             SceneManager.Instance.SetupState.ToggleInGameManual())
                    {
                        // ToggleInGameManual runs only after the Deselect and non-VR checks pass,
                        // and this is reached when it returns true. Removal waits until the loop
                        // ends because the loop is enumerating the dictionary.
                        shouldRemoveAllDevices = true;
                    }
                    break;
            }
        }

        // If any devices wanted all devices removed after for loop is done.
        if (shouldRemoveAllDevices)
            RemoveAllDevices();
    }

    /// <summary>
    /// Gamepad prompts are shown when any non-Null device is present, otherwise keyboard ones.
    /// InteractiveManual must already be set, since it is used without a null check.
    /// </summary>
    protected void RefreshHelpVisuals()
    {
        var useGamepadHelp = false;
        foreach (InputDevice device in devices.Keys)
        {
            if (device != InputDevice.Null)
            {
                useGamepadHelp = true;
                break;
            }
        }

        InteractiveManual.HelpHUD.ShowGamepadObjects(useGamepadHelp);
        InteractiveManual.HelpOverlay.ShowGamepadObjects(useGamepadHelp);
    }
    
}
