/*
 * Pulses the alpha of VertexColor and TextMeshPro children between MinOpacity and MaxOpacity,
 * using a small state machine driven by LeanTween value tweens. Each tween's completion calls
 * SetAnimation with the next state: FadeIn and FadeOut alternate indefinitely, while
 * FadeOutAndStop fades to zero and settles in Idle. Pause and Resume freeze the running tween and
 * block opacity writes.
 */
using UnityEngine;

public class PulseChildOpacity : MonoBehaviour
{
    public enum AnimationState
    {
        Idle,
        FadeIn,
        FadeOut,
        FadeOutAndStop
    }

    public float MinOpacity = 0.75f;
    public float MaxOpacity = 1f;
    public float AnimationTime = .5f;
    public float FadeOutDelay = 0.5f;

    /// <summary>
    /// Last value written through Opacity; it is not read back from the children. It starts at 0,
    /// so the first FadeIn ramps from 0 up to MaxOpacity.
    /// </summary>
    private float opacity;

    protected AnimationState currentAnimationState;
    protected LTDescr currentAnim;
    protected bool paused;

    public float Opacity
    {
        get
        {
            return opacity;
        }

        set
        {
            opacity = value;

            // Children are looked up on every write without includeInactive, so only active
            // components change, and newly added ones are picked up.
            VertexColor[] vertexColourChildren = GetComponentsInChildren<VertexColor>();

            for (int i = 0; i < vertexColourChildren.Length; i++)
            {
                VertexColor child = vertexColourChildren[i];
                child.VertColor = new Color(child.VertColor.r, child.VertColor.g, child.VertColor.b, value);
            }

            TMPro.TextMeshPro[] textChildren = GetComponentsInChildren<TMPro.TextMeshPro>();

            for (int i = 0; i < textChildren.Length; i++)
            {
                TMPro.TextMeshPro child = textChildren[i];
                child.color = new Color(child.color.r, child.color.g, child.color.b, value);
            }
        }
    }

    public void Resume()
    {
        paused = false;

        if (currentAnim != null)
        {
            currentAnim.resume();
        }
    }

    public void Pause()
    {
        paused = true;

        if (currentAnim != null)
        {
            currentAnim.pause();
        }
    }

    /// <summary>
    /// Any running tween is cancelled first, so only one pulse drives the opacity. Idle starts
    /// nothing and leaves the current alpha in place.
    /// </summary>
    public void SetAnimation(AnimationState newState)
    {
        currentAnimationState = newState;

        if (currentAnim != null)
        {
            currentAnim.cancel();
            currentAnim = null;
        }

        switch (currentAnimationState)
        {
            case AnimationState.FadeIn:
                // Each tween starts from the current Opacity, so switching state mid-fade
                // continues without a jump. With the defaults: fade to 1 over 0.5 s, wait 0.5 s,
                // fade to 0.75 over 0.5 s, then repeat.
                currentAnim = LeanTween.value(gameObject, UpdateOpacityTween, this.Opacity, this.MaxOpacity, AnimationTime).
                    setEase(LeanTweenType.easeInOutQuad).setOnComplete(delegate ()
                    {
                        SetAnimation(AnimationState.FadeOut);
                    });
                ;
                break;
            case AnimationState.FadeOut:
                currentAnim = LeanTween.value(gameObject, UpdateOpacityTween, this.Opacity, this.MinOpacity, AnimationTime).
                    setEase(LeanTweenType.easeInOutQuad).setDelay(FadeOutDelay).setOnComplete(delegate ()
                    {
                        SetAnimation(AnimationState.FadeIn);
                    });
                break;
            case AnimationState.FadeOutAndStop:
                // Uses half the normal time. With the defaults: a 0.5 s delay, then 0.25 s down to
                // zero, then Idle.
                currentAnim = LeanTween.value(gameObject, UpdateOpacityTween, this.Opacity, 0, AnimationTime / 2.0f).
                    setEase(LeanTweenType.easeInOutQuad).setDelay(FadeOutDelay).setOnComplete(delegate ()
                    {
                        SetAnimation(AnimationState.Idle);
                    });
                break;
        }
    }

    protected void UpdateOpacityTween(float val)
    {
        // While paused, incoming values are dropped, so the opacity holds still.
        if (!paused)
        {
            Opacity = val;
        }
    }
}
