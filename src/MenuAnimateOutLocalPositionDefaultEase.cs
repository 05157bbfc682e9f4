/*
 * Slides this object away from wherever it is by RelativeEndPosition in local space, using
 * moveLocal with OutDuration, OutDelay and TweenType, then reports completion.
 */
using System;
using log4net;
using UnityEngine;

public class MenuAnimateOutLocalPositionDefaultEase : MenuAnimateOutLocalPosition
{
    protected LTDescr tween;

    public override void AnimateOut(Action onComplete)
    {
        base.AnimateOut(onComplete);

        // Measured from the current position, not a stored one. At local (0,0,0) with the default
        // offset the object ends at (0, 6.4, 0). A second call without moving it back ends at (0,
        // 12.8, 0).
        Vector3 target = transform.localPosition+RelativeEndPosition;

        tween =
        LeanTween.moveLocal(gameObject, target, OutDuration)
        .setDelay(OutDelay).setEase(TweenType)
        .setOnComplete(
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

        // A cancelled slide stays where its last update put it.
        tween = null;

        TweenCompleted();
    }
}
