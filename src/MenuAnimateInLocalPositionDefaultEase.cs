/*
 * Slides this object into place from a local position plus RelativeStartPosition, using LeanTween
 * moveLocal with the base class's duration, delay and easing. Awake records the resting position,
 * so the slide can always end at the same spot when AlwaysAnimateFromInitialPosition is set.
 */
using System;
using log4net;
using UnityEngine;

public class MenuAnimateInLocalPositionDefaultEase : MenuAnimateInLocalPosition
{
    [Tooltip("Toggle to always animate in from the position this object had at Awake(), rather than its current position")]
    public bool AlwaysAnimateFromInitialPosition;

    protected LTDescr tween;
    protected Vector3 startingLocalPosition;

    public void Awake()
    {
        this.startingLocalPosition = transform.localPosition;
    }

    public override void AnimateIn(Action onComplete)
    {
        base.AnimateIn(onComplete);

        // Without the flag, the current position is the destination. CancelAndComplete leaves a
        // half-finished slide where it stopped, and that point becomes the next destination.
        // Example: resting at the origin with the default offset, the object jumps to (0, 6.4, 0)
        // and moves back to the origin.
        Vector3 enterPosition = AlwaysAnimateFromInitialPosition ? this.startingLocalPosition : transform.localPosition;
        Vector3 target = enterPosition;
        Vector3 start = (enterPosition + this.RelativeStartPosition);

        transform.localPosition = start;

        tween =
        LeanTween.moveLocal(gameObject, target, InDuration)
        .setDelay(InDelay).setEase(TweenType)
        .setOnComplete(
        delegate ()
        {
            // Clearing the handle lets Pause, Resume and CancelAndComplete skip a tween that has
            // already ended.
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
