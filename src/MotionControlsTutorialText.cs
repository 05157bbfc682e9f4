using Assets.Scripts.Platform;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Three-state counterpart of ControlsTutorialText for the motion tutorial, using the same fade
/// rules.
/// </summary>
public class MotionControlsTutorialText : MonoBehaviour
{
  public MotionControlsTutorialScreen Screen;
  public VisualPing VisualPing;
  public TextMeshPro GrabBombText;
  public TextMeshPro CutWireText;
  public TextMeshPro ResetRoomAndFinishText;
  public float TextFadeInDuration = 0.75f;
  public float TextFadeOutDuration = 0.2f;

  protected bool paused;
  protected MotionControlsTutorialScreen.State currentState;

  protected void Awake()
  {
    // Initialise all texts to be invisible
    SetTextInvisible(GrabBombText);
    SetTextInvisible(CutWireText);
    SetTextInvisible(ResetRoomAndFinishText);
  }

  public void Pause()
  {
    paused = true;
  }

  public void Resume()
  {
    paused = false;
  }

  /// <summary>
  /// Reads the screen state after its Update so a new state's text begins fading in the same frame.
  /// </summary>
  protected void LateUpdate()
  {
    // If the screen isn't paused...
    if (!paused)
    {
      // If the screen's state has changed...
      if (currentState != Screen.CurrentState)
      {
        // Record the state change
        currentState = Screen.CurrentState;
      }

      // Update all the texts' visibilities based on the current state
      if (currentState == MotionControlsTutorialScreen.State.GrabBomb)
      {
        FadeInText(GrabBombText);
      }
      else
      {
        FadeOutText(GrabBombText);
      }

      if (currentState == MotionControlsTutorialScreen.State.CutWire)
      {
        FadeInText(CutWireText);
      }
      else
      {
        FadeOutText(CutWireText);
      }

      if (currentState == MotionControlsTutorialScreen.State.ResetRoomAndFinish)
      {
        FadeInText(ResetRoomAndFinishText);
      }
      else
      {
        FadeOutText(ResetRoomAndFinishText);
      }
    }
  }

  protected void SetTextInvisible(TextMeshPro text)
  {
    SetTextTransparency(text, 0.0f);
  }

  /// <summary>
  /// With TextFadeInDuration 0.75 a full fade-in takes 0.75 s of frames.
  /// </summary>
  protected void FadeInText(TextMeshPro text)
  {
    // If the text's alpha channel is less than 1...
    if (text.color.a < 1.0f)
    {
      // Get its current transparency...
      float transparency = text.color.a;

      // Increase it according to the fade-in speed
      transparency += (1.0f / TextFadeInDuration) * Time.deltaTime;

      // Apply it
      SetTextTransparency(text, transparency);
    }
  }

  protected void FadeOutText(TextMeshPro text)
  {
    // If the text's alpha channel is greater than 0 ...
    if (text.color.a > 0.0f)
    {
      // Get its current transparency...
      float transparency = text.color.a;

      // Decrease it according to the fade-out speed
      transparency -= (1.0f / TextFadeOutDuration) * Time.deltaTime;

      // Apply it
      SetTextTransparency(text, transparency);
    }
  }

  /// <summary>
  /// Deactivates the text at alpha 0 or below; values outside 0 to 1 are stored unclamped.
  /// </summary>
  protected void SetTextTransparency(TextMeshPro text, float transparency)
  {
    // Deactivate the text once it is fully transparent
    if (transparency <= 0.0f)
    {
      text.gameObject.SetActive(false);
    }
    else
    {
      text.gameObject.SetActive(true);
    }

    // Apply the transparency
    Color newColor = text.color;
    newColor.a = transparency;
    text.color = newColor;
  }
}
