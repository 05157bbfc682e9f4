/*
 * Fades every TextMeshPro, TextMesh and VertexColor under this object from its current colour to
 * zero alpha, with one LeanTween value tween per component. A shared counter fires TweenCompleted
 * after the last tween ends. Pause and Resume act on the stored tweens and on a flag that blocks
 * colour writes. CancelAndComplete cancels what is still running and reports completion straight
 * away.
 */
using System;
using System.Collections.Generic;
using log4net;
using TMPro;
using UnityEngine;

public class MenuAnimateOutFadeChildren : MenuAnimateOutBase
{
    /// <summary>
    /// The target is the number of tweens started and the current count is the number finished;
    /// AnimateOut resets both.
    /// </summary>
    protected int onCompleteTargetCount;
    protected int onCompleteCurrentCount;
    protected bool paused;

    /// <summary>
    /// Handles of the running tweens, cleared once all finish or on cancel.
    /// </summary>
    private List<LTDescr> Tweens = new List<LTDescr>();

    public override void AnimateOut(Action onComplete)
    {
        base.AnimateOut(onComplete);

        // Passing true includes inactive children, so they are faded as well.
        TextMeshPro[] TextTMPChildren = GetComponentsInChildren<TextMeshPro>(true);
        TextMesh[] TextTMChildren = GetComponentsInChildren<TextMesh>(true);
        VertexColor[] VertexColorChildren = GetComponentsInChildren<VertexColor>(true);

        onCompleteCurrentCount = 0;
        onCompleteTargetCount = VertexColorChildren.Length + TextTMPChildren.Length + TextTMChildren.Length; ;

        // Check if we even have any valid tweens
        if (onCompleteTargetCount == 0)
        {
            // If not, then just complete
            TweenCompleted();
        }
        else
        {
            // Shared by all tweens. With 1 TextMeshPro, no TextMesh and 4 VertexColor children the
            // target is 5, and TweenCompleted runs when the fifth tween finishes.
            Action onCompleteAction = delegate ()
            {
                onCompleteCurrentCount++;
                if (onCompleteCurrentCount == onCompleteTargetCount)
                {
                    Tweens.Clear();
                    TweenCompleted();
                }
            };

            for (int i = 0; i < TextTMPChildren.Length; i++)
            {
                TextMeshPro child = TextTMPChildren[i];

                // Each fade starts from the child's present colour, so a child already partly
                // faded starts part way down and still takes the full OutDuration.
                Color fullStartAlpha = child.color;
                Color zeroAlphaColor = child.color;
                zeroAlphaColor.a = 0;

                child.color = fullStartAlpha;

                Tweens.Add(
                    LeanTween.value(child.gameObject, fullStartAlpha, zeroAlphaColor, OutDuration)
                    .setDelay(this.OutDelay).setEase(this.TweenType)
                    .setOnComplete(onCompleteAction)
                    .setOnUpdate(delegate (Color newColor)
                    {
                        // While paused, the colour is not written even if the tween produces a new
                        // value.
                        if (!paused)
                        {
                            child.color = newColor;
                        }
                    })
                );
            }

            for (int i = 0; i < TextTMChildren.Length; i++)
            {
                TextMesh child = TextTMChildren[i];

                Color fullStartAlpha = child.color;
                Color zeroAlphaColor = child.color;
                zeroAlphaColor.a = 0;

                child.color = fullStartAlpha;

                Tweens.Add(
                    LeanTween.value(child.gameObject, fullStartAlpha, zeroAlphaColor, OutDuration)
                    .setDelay(this.OutDelay).setEase(this.TweenType)
                    .setOnComplete(onCompleteAction)
                    .setOnUpdate(delegate (Color newColor)
                    {
                        if (!paused)
                        {
                            child.color = newColor;
                        }
                    })
                );
            }

            for (int i = 0; i < VertexColorChildren.Length; i++)
            {
                VertexColor child = VertexColorChildren[i];

                Color fullStartAlpha = child.VertColor;
                Color zeroAlphaColor = child.VertColor;
                zeroAlphaColor.a = 0;

                child.VertColor = fullStartAlpha;

                Tweens.Add(
                    LeanTween.value(child.gameObject, fullStartAlpha, zeroAlphaColor, OutDuration)
                    .setDelay(this.OutDelay).setEase(this.TweenType)
                    .setOnComplete(onCompleteAction)
                    .setOnUpdate(delegate (Color newColor)
                    {
                        if (!paused)
                        {
                            child.VertColor = newColor;
                        }
                    })
                );
            }
        }
    }

    public override void Pause()
    {
        if (Tweens != null)
        {
            foreach (LTDescr lt in Tweens)
            {
                lt.pause();
            }
        }

        paused = true;
    }

    public override void Resume()
    {
        if (Tweens != null)
        {
            foreach (LTDescr lt in Tweens)
            {
                lt.resume();
            }
        }

        paused = false;
    }

    public override void CancelAndComplete()
    {
        // Only tweens LeanTween still reports as running are cancelled. Children keep their last
        // faded colour instead of dropping to zero alpha.
        foreach (LTDescr lt in Tweens)
        {
            if (LeanTween.isTweening(lt.uniqueId))
            {
                lt.cancel();
            }
        }

        Tweens.Clear();

        // Runs even when no tween was active, and calls the stored handler only if one is still
        // set.
        TweenCompleted();
    }
}
