/*
 * Ties the tracked controllers to the motion-controls mode. Most methods refetch the controller
 * list from the VR device and apply one action to each controller, such as activation, selection
 * clearing, release or haptics. UpdateControllerList gives each controller its Controls
 * back-reference. The controllers use it to read IsInteractionAllowed and LaserController during
 * selection and laser updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MotionControls : AbstractControls
{
    /// <summary>
    /// Starts true in Start. Controllers read it each frame to decide whether tip selection may
    /// update.
    /// </summary>
    public bool IsInteractionAllowed { get; protected set; }

    public List<KTTrackedController> Controllers;
    public Action OnAnyButtonPress;

    /// <summary>
    /// The only controller allowed to use laser mode. It defaults to the first listed controller
    /// and moves to whichever controller last reported a button press.
    /// </summary>
    public KTTrackedController LaserController;

    protected void Start()
    {
        IsInteractionAllowed = true;
    }

    public void UpdateControllerList()
    {
        Controllers = Assets.Scripts.VR.AbstractVRDevice.Instance.GetTrackedControllers();
        foreach (KTTrackedController controller in Controllers)
        {
            controller.Controls = this;
        }

        if (Controllers.Count > 0)
        {
            LaserController = Controllers[0];
        }
    }

    public override bool HighlightOnInteraction()
    {
        return false;
    }

    public override void ResetRotation()
    {
    }

    public override bool ShouldPushFloatingHoldablesBackFromCamera()
    {
        return false;
    }

    public bool IsActiveController()
    {
        return KTInputManager.Instance.IsActiveController(this);
    }

    /// <summary>
    /// Toggling the GameObjects runs each controller's OnEnable or OnDisable, which release held
    /// objects or grab locked ones again.
    /// </summary>
    public void Enable()
    {
        Controllers = Assets.Scripts.VR.AbstractVRDevice.Instance.GetTrackedControllers();
        foreach (KTTrackedController controller in Controllers)
        {
            controller.gameObject.SetActive(true);
        }
    }

    public void Disable()
    {
        Controllers = Assets.Scripts.VR.AbstractVRDevice.Instance.GetTrackedControllers();
        foreach (KTTrackedController controller in Controllers)
        {
            controller.gameObject.SetActive(false);
        }
    }

    public void HandleAnyButtonPress(KTTrackedController controller)
    {
        LaserController = controller;

        if (OnAnyButtonPress != null)
        {
            OnAnyButtonPress();
        }
    }

    public override void ClearSelection()
    {
        Controllers = Assets.Scripts.VR.AbstractVRDevice.Instance.GetTrackedControllers();
        foreach (KTTrackedController controller in Controllers)
        {
            controller.ClearSelection();
        }
    }

    public override void EnableInteraction()
    {
        IsInteractionAllowed = true;
    }

    public override void DisableInteraction()
    {
        IsInteractionAllowed = false;
    }

    /// <summary>
    /// ForceReleaseObject bypasses release locks, so locked grabs are dropped too.
    /// </summary>
    public void ReleaseObjects()
    {
        Controllers = Assets.Scripts.VR.AbstractVRDevice.Instance.GetTrackedControllers();
        foreach (KTTrackedController controller in Controllers)
        {
            controller.ForceReleaseObject(false);
        }
    }

    /// <summary>
    /// Only left-hand controllers receive the grab, with dropIfAlreadyHolding false, so a setup
    /// without a left hand grabs nothing.
    /// </summary>
    public void ForceGrab(GameObject go, bool allowRelease)
    {
        KTTrackedController.HandEnum leftHand = KTTrackedController.HandEnum.Left;//assuming the left hand is for grab menu actions
        Controllers = Assets.Scripts.VR.AbstractVRDevice.Instance.GetTrackedControllers();
        foreach (KTTrackedController controller in Controllers)
        {
            if (controller.Hand == leftHand)
            {
                controller.ForceGrab(go, false, allowRelease);
            }
        }
    }

    /// <summary>
    /// Uses the cached Controllers list without refetching, so it reaches only controllers from the
    /// last fetch. Modes other than Menu and Normal change nothing.
    /// </summary>
    public override void SetControlsMode(ControlsMode mode)
    {
        foreach (KTTrackedController controller in Controllers)
        {
            switch (mode)
            {
                case ControlsMode.Menu:
                    controller.SetTipMode(TrackedControllerTip.TipModeEnum.Laser);
                    break;
                case ControlsMode.Normal:
                    controller.SetTipMode(TrackedControllerTip.TipModeEnum.Sphere);
                    break;
            }
        }
    }

    public void AddHapticEvent(Assets.Scripts.Input.AbstractHapticUtil.HapticType hapticType, float intensity)
    {
        Controllers = Assets.Scripts.VR.AbstractVRDevice.Instance.GetTrackedControllers();
        foreach (KTTrackedController controller in Controllers)
        {
            controller.HapticEvent(hapticType, intensity);
        }
    }
}
