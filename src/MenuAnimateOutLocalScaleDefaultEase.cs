/*
 * Shrinks this object to zero scale over OutDuration after OutDelay, then reports completion,
 * leaving the object at zero scale. A cancel stops the shrink where it is without finishing or
 * restoring the scale, and still reports completion.
 */
using System;
using log4net;
using UnityEngine;

public class MenuAnimateOutLocalScaleDefaultEase : MenuAnimateOutBase
{
    protected LTDescr tween;

    public override void AnimateOut(Action onComplete)
    {
        base.AnimateOut(onComplete);

        tween =
        LeanTween.scale(gameObject, Vector3.zero, OutDuration)
        .setDelay(OutDelay).setEase(TweenType)
        .setOnComplete(
        delegate ()
        {
            // Clearing the handle lets Pause and Resume skip a finished tween, and lets
            // CancelAndComplete skip the cancel.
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

        tween = null;

        TweenCompleted();
    }
}
