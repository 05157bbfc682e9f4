using UnityEngine;

/// <summary>
/// Ping effect: the object scales from zero to MaxScale while fading white to transparent, then
/// hides its renderer.
/// </summary>
[RequireComponent(typeof(VertexColor))]
public class VisualPing : MonoBehaviour
{
  // Public parameters

  // Scaling configuration
  public Vector3 MaxScale;
  public float ScaleDuration;
  public float ScaleDelay; // Note: Additional delay is added via function call
  public LeanTweenType ScaleTweenType;

  // Fading configuration
  public float FadeDuration;
  public float FadeDelay; // Note: Additional delay is added via function call
  public LeanTweenType FadeTweenType;

  // Protected variables
  protected VertexColor vertexColour;
  protected LTDescr scaleAnim;
  protected LTDescr fadeAnim;
  protected bool isPlaying;


/// <summary>
/// The renderer stays hidden until Ping, so nothing shows before the first ping.
/// </summary>
protected void Awake()
  {
    // Record vertex colour
    vertexColour = GetComponent<VertexColor>();

    // Initialise renderer to be inactive until needed
    GetComponent<Renderer>().enabled = false;
  }

  // Start the ping animations
  public void Ping(float baseDelay)
  {
    // If we are not currently pinging...
    if (!isPlaying)
    {
      // Indicate that the ping animations have started
      isPlaying = true;

      // Create a callback that checks if all the animations are complete and, if so,
      // disables this object again
      int totalAnimationCount = 2;
      int animationCompleteCount = 0;
      System.Action animationCompleteCallback = delegate ()
      {
        // Increment the number of completed animations
        animationCompleteCount++;

        // If all the animations are complete...
        if (animationCompleteCount >= totalAnimationCount)
        {
          // Disable the object
          GetComponent<Renderer>().enabled = false;

          // Clear the animation references
          scaleAnim = null;
          fadeAnim = null;

          // Indicate that the ping animations have stopped
          isPlaying = false;
        }
      };

      // Make the ping visible
      GetComponent<Renderer>().enabled = true;

      // Start the object scaled in to 0 (it will animate out from this point)
      transform.localScale = Vector3.zero;

      // Play the ping animations
      scaleAnim = LeanTween.scale(gameObject, MaxScale, ScaleDuration).setDelay(baseDelay + ScaleDelay).setEase(ScaleTweenType).setOnComplete(animationCompleteCallback);

      // Start the object as fully white...
      vertexColour.VertColor = Color.white;

      // ... and fade the object to fully transparent white, as it scales up.
      fadeAnim = LeanTween.value(gameObject, Color.white, new Color(1.0f, 1.0f, 1.0f, 0.0f), FadeDuration).setDelay(baseDelay + FadeDelay).
                  setEase(FadeTweenType).setOnComplete(animationCompleteCallback).setOnUpdateColor(delegate (Color newColour)
                  {
                    vertexColour.VertColor = newColour;
                  });
    }
  }
}
