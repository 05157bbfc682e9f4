/*
 * Rotates this object into its current local orientation from a start angle on one chosen axis. It
 * tweens all three Euler angles with LeanTween.value and writes each step to localEulerAngles. The
 * other two axes start and end at their current values, so only the chosen axis moves.
 */
using System;
using log4net;
using UnityEngine;

public class MenuAnimateInLocalRotation : MenuAnimateInBase
{
    public Axis TargetAxis;

    public float StartRotation;

    protected LTDescr tween;

    public override void AnimateIn(Action onComplete)
    {
        base.AnimateIn(onComplete);

        // The target is read from the transform at call time. An animation cancelled part way
        // leaves an intermediate angle, and that angle becomes the next target.
        Vector3 target = transform.localEulerAngles;
        Vector3 start = transform.localEulerAngles;

        switch (TargetAxis)
        {
            case Axis.x:
                start.x = StartRotation;
                break;
            case Axis.y:
                start.y = StartRotation;
                break;
            case Axis.z:
                start.z = StartRotation;
                break;
            default:
                break;
        }

        transform.localEulerAngles = start;

        tween =
        LeanTween.value(gameObject, delegate (Vector3 value)
        {
            // Angles are interpolated as plain numbers. With StartRotation 0 and a current z that
            // Unity reports as 350, the object sweeps through 350 degrees rather than 10.
            transform.localEulerAngles = value;
        },
        start,
        target,
        InDuration)
        .setDelay(InDelay).setEase(TweenType)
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

        tween = null;

        TweenCompleted();
    }

    protected virtual void OnDrawGizmosSelected()
    {
    }

    public enum Axis
    {
        x,
        y,
        z
    }
}
