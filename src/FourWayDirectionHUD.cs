/*
 * HUD that shows a background and one of four direction arrows, fading each renderer's alpha
 * toward FullAlpha or zero at FadeSpeed per second. Visible and Direction are set from outside,
 * and Update drives the fades from them every frame. Start hides everything at once, so the HUD
 * begins invisible regardless of the material's authored alpha.
 */
using BombGame;
using UnityEngine;

public class FourWayDirectionHUD : MonoBehaviour
{
    public GameObject Background;
    public GameObject UpIndicator;
    public GameObject DownIndicator;
    public GameObject LeftIndicator;
    public GameObject RightIndicator;
    /// <summary>
    /// Alpha change per second. With the defaults a full fade from 0 to 0.75 takes 0.75 seconds.
    /// </summary>
    public float FadeSpeed = 1f;
    public float FullAlpha = 0.75f;

    public bool Visible { get; set; }
    public Direction Direction { get; set; }

    void Start()
    {
        // animate false sets alpha straight to zero instead of easing from the authored value.
        FadeOutRenderer(Background.GetComponent<Renderer>(), false);
        FadeOutRenderer(UpIndicator.GetComponent<Renderer>(), false);
        FadeOutRenderer(DownIndicator.GetComponent<Renderer>(), false);
        FadeOutRenderer(LeftIndicator.GetComponent<Renderer>(), false);
        FadeOutRenderer(RightIndicator.GetComponent<Renderer>(), false);
    }

    // Update is called once per frame
    void Update()
    {
        // When visible, the background and the arrow matching Direction fade in and the other
        // three fade out. A Direction other than the four listed leaves every arrow's alpha
        // unchanged.
        if (Visible)
        {
            FadeInRenderer(Background.GetComponent<Renderer>());
            switch (Direction) {
                case Direction.Up:
                    FadeInRenderer(UpIndicator.GetComponent<Renderer>());
                    FadeOutRenderer(DownIndicator.GetComponent<Renderer>());
                    FadeOutRenderer(LeftIndicator.GetComponent<Renderer>());
                    FadeOutRenderer(RightIndicator.GetComponent<Renderer>());
                    break;
                case Direction.Down:
                    FadeOutRenderer(UpIndicator.GetComponent<Renderer>());
                    FadeInRenderer(DownIndicator.GetComponent<Renderer>());
                    FadeOutRenderer(LeftIndicator.GetComponent<Renderer>());
                    FadeOutRenderer(RightIndicator.GetComponent<Renderer>());
                    break;
                case Direction.Left:
                    FadeOutRenderer(UpIndicator.GetComponent<Renderer>());
                    FadeOutRenderer(DownIndicator.GetComponent<Renderer>());
                    FadeInRenderer(LeftIndicator.GetComponent<Renderer>());
                    FadeOutRenderer(RightIndicator.GetComponent<Renderer>());
                    break;
                case Direction.Right:
                    FadeOutRenderer(UpIndicator.GetComponent<Renderer>());
                    FadeOutRenderer(DownIndicator.GetComponent<Renderer>());
                    FadeOutRenderer(LeftIndicator.GetComponent<Renderer>());
                    FadeInRenderer(RightIndicator.GetComponent<Renderer>());
                    break;
            }
            
        }
        else
        {
            // Hiding fades all five renderers, so the arrows and background disappear together.
            FadeOutRenderer(Background.GetComponent<Renderer>());
            FadeOutRenderer(UpIndicator.GetComponent<Renderer>());
            FadeOutRenderer(DownIndicator.GetComponent<Renderer>());
            FadeOutRenderer(LeftIndicator.GetComponent<Renderer>());
            FadeOutRenderer(RightIndicator.GetComponent<Renderer>());
        }
    }

    /// <summary>
    /// Renderer.material gives each renderer its own material instance, so these alpha changes do
    /// not affect other objects sharing the asset.
    /// </summary>
    protected void FadeOutRenderer(Renderer theRenderer, bool animate = true)
    {
        Color color = theRenderer.material.color;
        // Already-transparent renderers are skipped, so nothing is written to the material once
        // the fade has finished.
        if (color.a > 0)
        {
            if (animate)
            {
                // At 60 frames per second with FadeSpeed 1 this drops alpha by about 0.017 per
                // frame; the clamp stops it below zero.
                color.a -= FadeSpeed * Time.deltaTime;
                if (color.a < 0f)
                {
                    color.a = 0f;
                }
            }
            else
            {
                color.a = 0f;
            }
            theRenderer.material.color = color;
        }
    }

    /// <summary>
    /// Mirror of FadeOutRenderer with FullAlpha as the ceiling. At FadeSpeed 1 and delta 0.02,
    /// alpha 0.74 becomes 0.76 and is clamped to 0.75.
    /// </summary>
    protected void FadeInRenderer(Renderer theRenderer, bool animate = true)
    {
        Color color = theRenderer.material.color;
        if (color.a < FullAlpha)
        {
            if (animate)
            {
                color.a += FadeSpeed * Time.deltaTime;
                if (color.a > FullAlpha)
                {
                    color.a = FullAlpha;
                }
            }
            else
            {
                color.a = FullAlpha;
            }
            theRenderer.material.color = color;
        }
    }
}
