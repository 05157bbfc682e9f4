/*
 * Grows this object from near-zero scale to the scale it had when AnimateIn was called. The object
 * stays inactive until the tween's first update, so nothing shows during the delay.
 * CancelAndComplete jumps straight to full scale and reactivates the object.
 */
using System;
using log4net;
using UnityEngine;

public class MenuAnimateInLocalScaleDefaultEase : MenuAnimateInBase
{
    protected LTDescr tween;
    /// <summary>
    /// Scale to restore on cancel, recorded on each AnimateIn.
    /// </summary>
    private Vector3 inTargetScale;

    public override void AnimateIn(Action onComplete)
    {
        base.AnimateIn(onComplete);
        Vector3 targetScale = transform.localScale;
        inTargetScale = targetScale;
        // The object stays deactivated through the delay; the first update reactivates it, once.
        gameObject.SetActive(false);
        bool needToReenableGO = true;
        transform.localScale = new Vector3(.01f, .01f, .01f);

        tween =
        LeanTween.scale(gameObject, targetScale, InDuration)
        .setDelay(InDelay).setEase(TweenType)
        .setOnUpdate(delegate (Vector3 newValue)
        {
            if (needToReenableGO)
            {
                gameObject.SetActive(true);
                needToReenableGO = false;
            }
        }).setOnComplete(
        delegate ()
        {
            tween = null;
            TweenCompleted();
        });
    }

    public override void Pause()
    {
        if (tween != null)
        {
            tween.pause();
        }
    }

    public override void Resume()
    {
        if (tween != null)
        {
            tween.resume();
        }
    }

    public override void CancelAndComplete()
    {
        if (tween != null && LeanTween.isTweening(tween.uniqueId))
        {
            tween.cancel();
        }

        // Scale and activity are restored only while a tween handle is still held, so a cancel
        // after natural completion changes nothing. The restore matters because the next AnimateIn
        // reads the current scale as its target.
        if (tween != null)
        {
            transform.localScale = inTargetScale;
            gameObject.SetActive(true);
        }

        tween = null;

        TweenCompleted();
    }
}
