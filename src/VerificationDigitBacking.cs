/*
 * Pulses the alpha of the VertexColor on this same GameObject between MinOpacity and MaxOpacity.
 * There are no completion callbacks: the update handler switches direction once a value comes
 * within 0.01 of either bound. FadeIn and FadeOut therefore keep alternating until another state
 * is set.
 */
using UnityEngine;

public class VerificationDigitBacking : MonoBehaviour
{
    public enum AnimationState
    {
        Idle,
        FadeIn,
        FadeOut,
    }

    public float MinOpacity = 0.25f;
    public float MaxOpacity = 1f;

    protected AnimationState currentAnimationState;
    protected LTDescr currentAnim;
    protected bool paused;

    /// <summary>
    /// Length of each fade, in seconds.
    /// </summary>
    protected float animationTime = 1.0f;

    /// <summary>
    /// Write-only. It changes only the alpha of the VertexColor on this GameObject itself, not on
    /// children, and keeps the RGB.
    /// </summary>
    public float Opacity
    {
        set
        {
            VertexColor vertexColorComponent = GetComponent<VertexColor>();
            vertexColorComponent.VertColor = new Color(vertexColorComponent.VertColor.r, 
                vertexColorComponent.VertColor.g, vertexColorComponent.VertColor.b, value);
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
                // Fades always start from a bound, not the current alpha, so switching state
                // mid-fade makes the alpha jump to that bound first.
                currentAnim = LeanTween.value(gameObject, UpdateOpacityTween, this.MinOpacity, this.MaxOpacity, animationTime).setEase(LeanTweenType.easeOutQuint);
                break;
            case AnimationState.FadeOut:
                currentAnim = LeanTween.value(gameObject, UpdateOpacityTween, this.MaxOpacity, this.MinOpacity, animationTime).setEase(LeanTweenType.easeOutQuint);
                break;
        }
    }

    protected void UpdateOpacityTween(float val)
    {
        if (!paused)
        {
            Opacity = val;

            // With the defaults, FadeOut hands over once val drops below 0.26, and FadeIn once val
            // exceeds 0.99. Under easeOutQuint either threshold is crossed about 0.58 s into the 1
            // s fade, so each switch comes well before the tween would end.
            if (val < this.MinOpacity + .01f)
            {
                SetAnimation(AnimationState.FadeIn);
            }

            if (val > this.MaxOpacity - .01f)
            {
                SetAnimation(AnimationState.FadeOut);
            }
        }
    }
}
