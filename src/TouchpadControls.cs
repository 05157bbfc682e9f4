/*
 * Turns touchpad button events from the active InControl device into tap and swipe callbacks,
 * using the mouse position as the finger position, and turns Back releases into a back callback.
 * Both are polled every frame in Update. A press starts an undetermined gesture. While it is held,
 * moving at least minSwipeDelta makes it a swipe, and staying put for delayBeforeProcessTap makes
 * it a tap and fires tap down. On release the settled gesture fires its callback, or an
 * undetermined one is classified then. Callbacks are public Action fields, and any left null are
 * skipped.
 */
using InControl;
using System;
using UnityEngine;
using UnityEngine.Events;

using log4net;

public class TouchpadControls : MonoBehaviour
{
    protected static ILog logger = LogManager.GetLogger(typeof(TouchpadControls));

    public Action OnBackShortPress;
    public Action OnTapDown;
    public Action OnTapUp;
    public Action OnSwipeUp;
    public Action OnSwipeDown;
    public Action OnSwipeLeft;
    public Action OnSwipeRight;
    public Action OnAnyButtonPress;

    protected Vector3 originalPosition;
    /// <summary>
    /// Taken from real time since startup, so the tap delay is unaffected by Time.timeScale.
    /// </summary>
    protected float tapStartTime;

    /// <summary>
    /// Measured in screen pixels as the straight-line distance of the mouse from where the press
    /// began.
    /// </summary>
    protected float minSwipeDelta = 25f;
    protected float delayBeforeProcessTap = 0.2f;

    protected TouchType currentTouchType;
    protected enum TouchType
    {
        NotStarted,
        Undetermined,
        Tap,
        Swipe
    }

    void Update()
    {
        UpdateBackButton();
        UpdateTouchpad();
    }

    protected virtual void UpdateBackButton()
    {
        if (InputManager.ActiveDevice.GetControl(InputControlType.Back).WasReleased)
        {
            HandleBackShortPress();
        }
    }

    protected virtual void UpdateTouchpad()
    {
        // On the press frame this still measures from the previous press position, but that branch
        // does not use delta.
        Vector2 delta = new Vector2(Input.mousePosition.x - originalPosition.x, Input.mousePosition.y - originalPosition.y);

        if (InputManager.ActiveDevice.GetControl(InputControlType.TouchPadButton).WasPressed)
        {
            originalPosition = Input.mousePosition;
            tapStartTime = Time.realtimeSinceStartup;

            currentTouchType = TouchType.Undetermined;
        }
        else if (InputManager.ActiveDevice.GetControl(InputControlType.TouchPadButton).WasReleased)
        {
            // A release while NotStarted, such as one whose press was never seen, fires nothing.
            switch (currentTouchType)
            {
                case TouchType.Swipe:
                    HandleSwipe(delta);
                    break;
                case TouchType.Tap:
                    HandleTapUp();
                    break;
                case TouchType.Undetermined:
                    // TouchType wasn't determined in time, run it through the tests
                    if (delta.magnitude >= minSwipeDelta)
                    {
                        HandleSwipe(delta);
                    }
                    else
                    {
                        // Call the tap down and up back-to-back since we've released without calling tap down
                        HandleTapDown();
                        HandleTapUp();
                    }
                    break;
            }
            currentTouchType = TouchType.NotStarted;
        }
        else if (InputManager.ActiveDevice.GetControl(InputControlType.TouchPadButton).IsPressed && currentTouchType == TouchType.Undetermined)
        {
            // For example, a press held 0.3 s with 10 px of movement becomes a Tap, and 30 px of
            // movement at 0.1 s becomes a Swipe; the swipe test wins whenever both hold. Once Tap
            // or Swipe is set, this branch no longer runs until release.
            float delaySinceStarting = Time.realtimeSinceStartup - tapStartTime;

            if (delta.magnitude >= minSwipeDelta)
            {
                currentTouchType = TouchType.Swipe;
            }
            else if (delaySinceStarting >= delayBeforeProcessTap)
            {
                // We're sure we're tapping at this point
                currentTouchType = TouchType.Tap;
                HandleTapDown();
            }
        }
    }

    protected void HandleBackShortPress()
    {
        logger.Debug("HandleBackShortPress()");

        // OnAnyButtonPress fires before the specific callback, here and on tap down, but not on
        // tap up or swipes.
        if (OnAnyButtonPress != null)
        {
            OnAnyButtonPress();
        }
        if (OnBackShortPress != null)
        {
            OnBackShortPress();
        }
    }

    protected void HandleTapDown()
    {
        if (OnAnyButtonPress != null)
        {
            OnAnyButtonPress();
        }
        if (OnTapDown != null)
        {
            OnTapDown();
        }
    }

    protected void HandleTapUp()
    {
        if (OnTapUp != null)
        {
            OnTapUp();
        }
    }

    protected void HandleSwipe(Vector2 delta)
    {
        // A gesture marked Swipe that ends back within minSwipeDelta of its start, say 30 px out
        // and then 20 px back, fires no swipe at all.
        if (delta.magnitude >= minSwipeDelta)
        {
            delta.Normalize();
            // The larger absolute component picks the axis, and ties go vertical. For example,
            // delta (30, -40) is vertical with negative y, so it swipes down; screen y grows
            // upward, so positive y means up.
            if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                if (delta.x < 0)
                {
                    HandleSwipeLeft();
                }
                else
                {
                    HandleSwipeRight();
                }
            }
            else
            {
                if (delta.y < 0)
                {
                    HandleSwipeDown();
                }
                else
                {
                    HandleSwipeUp();
                }
            }
        }
    }

    protected void HandleSwipeUp()
    {
        if (OnSwipeUp != null)
        {
            OnSwipeUp();
        }
    }

    protected void HandleSwipeDown()
    {
        if (OnSwipeDown != null)
        {
            OnSwipeDown();
        }
    }

    protected void HandleSwipeLeft()
    {
        if (OnSwipeLeft != null)
        {
            OnSwipeLeft();
        }
    }

    protected void HandleSwipeRight()
    {
        if (OnSwipeRight != null)
        {
            OnSwipeRight();
        }
    }
}
