/*
 * Fades in every TextMeshPro, TextMesh and VertexColor under this object. Each one starts at zero
 * alpha and tweens back to its current colour, or to a fixed alpha when OverrideTargetAlpha is
 * set. One tween runs per component, and a shared counter calls TweenCompleted only after the last
 * one finishes. Pause and Resume act on the stored tweens and on a flag that blocks colour writes.
 * CancelAndComplete cancels whatever is still running and reports completion at once.
 */
using System;
using System.Collections.Generic;
using log4net;
using TMPro;
using UnityEngine;

public class MenuAnimateInFadeChildren : MenuAnimateInBase
{
    /// <summary>
    /// When set, every child fades to OverrideTargetAlphaValue instead of the alpha it had when
    /// AnimateIn was called.
    /// </summary>
    public bool OverrideTargetAlpha;
    public float OverrideTargetAlphaValue;

    /// <summary>
    /// The target is the number of tweens started and the current count is the number finished;
    /// AnimateIn resets both.
    /// </summary>
    protected int onCompleteTargetCount;
    protected int onCompleteCurrentCount;
    protected bool paused;

    /// <summary>
    /// Handles of the running tweens, kept so they can be paused, resumed or cancelled together.
    /// The list is cleared when all tweens finish or on cancel.
    /// </summary>
    private List<LTDescr> Tweens = new List<LTDescr>();

    public override void AnimateIn(Action onComplete)
    {
        base.AnimateIn(onComplete);

        // Passing true includes inactive children, so their colours are prepared and tweened too.
        TextMeshPro[] TextTMPChildren = GetComponentsInChildren<TextMeshPro>(true);
        TextMesh[] TextTMChildren = GetComponentsInChildren<TextMesh>(true);
        VertexColor[] VertexColorChildren = GetComponentsInChildren<VertexColor>(true);

        onCompleteCurrentCount = 0;
        onCompleteTargetCount = VertexColorChildren.Length + TextTMPChildren.Length + TextTMChildren.Length; ;

        // With no fadeable children, no tween would ever advance the counter, so completion is
        // reported straight away.
        if (onCompleteTargetCount == 0)
        {
            TweenCompleted();
        }
        else
        {
            // One delegate is shared by every tween. With 2 texts and 3 vertex-colour children the
            // target is 5, and TweenCompleted fires on the fifth call.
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

                // The colour read here becomes the fade target. A child left at partial alpha by
                // an earlier cancelled fade therefore fades back only to that partial alpha,
                // unless the override is on.
                Color fullStartAlpha = child.color;

                if (OverrideTargetAlpha)
                {
                    fullStartAlpha.a = OverrideTargetAlphaValue;
                }

                Color zeroAlphaColor = fullStartAlpha;
                zeroAlphaColor.a = 0;

                // The child is made invisible immediately, so it stays hidden while InDelay
                // elapses.
                child.color = zeroAlphaColor;

                Tweens.Add(
                    LeanTween.value(child.gameObject, zeroAlphaColor, fullStartAlpha, InDuration)
                    .setDelay(this.InDelay).setEase(this.TweenType)
                    .setOnComplete(onCompleteAction)
                    .setOnUpdate(delegate (Color newColor)
                    {
                        // While paused, the colour is left alone even if the tween delivers
                        // another value.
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

                if (OverrideTargetAlpha)
                {
                    fullStartAlpha.a = OverrideTargetAlphaValue;
                }

                Color zeroAlphaColor = fullStartAlpha;
                zeroAlphaColor.a = 0;

                child.color = zeroAlphaColor;

                Tweens.Add(
                    LeanTween.value(child.gameObject, zeroAlphaColor, fullStartAlpha, InDuration)
                    .setDelay(this.InDelay).setEase(this.TweenType)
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

                if (OverrideTargetAlpha)
                {
                    fullStartAlpha.a = OverrideTargetAlphaValue;
                }

                Color zeroAlphaColor = fullStartAlpha;
                zeroAlphaColor.a = 0;

                child.VertColor = zeroAlphaColor;

                Tweens.Add(
                    LeanTween.value(child.gameObject, zeroAlphaColor, fullStartAlpha, InDuration)
                    .setDelay(this.InDelay).setEase(this.TweenType)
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
        // Only tweens LeanTween still reports as running are cancelled. Children keep whatever
        // colour their last update gave them rather than jumping to the target.
        foreach (LTDescr lt in Tweens)
        {
            if (LeanTween.isTweening(lt.uniqueId))
            {
                lt.cancel();
            }
        }

        Tweens.Clear();

        TweenCompleted();
    }
}
