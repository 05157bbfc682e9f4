/*
 * Drives the fade of the controls tutorial's instruction texts from the screen's state. Awake
 * hides every text. Each LateUpdate that is not paused copies Screen.CurrentState, fades in the
 * texts that belong to that state and fades out all the others, so two texts can show at once
 * (SelectNewBombText with the A or B text). Fades change alpha linearly by deltaTime divided by
 * the fade duration. SetTextTransparency switches a text's game object off at alpha zero or below
 * and on above it. Pause and Resume freeze and release the fades at their current alpha.
 */
using Assets.Scripts.Platform;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ControlsTutorialText : MonoBehaviour
{
  public ControlsTutorialScreen Screen;
  public VisualPing VisualPing;
  public TextMeshPro SelectBombText;
  public TextMeshPro CutWireText;
  public TextMeshPro SelectNewBombText;
  public TextMeshPro SelectNewBombAText;
  public TextMeshPro SelectNewBombBText;
  public TextMeshPro PressButtonText;
  public TextMeshPro PressButtonDeselectWiresText;
  public TextMeshPro RotateText;
  public TextMeshPro InspectText;
  public TextMeshPro DeselectAndFinishText;

  public float TextFadeInDuration = 0.75f;
  public float TextFadeOutDuration = 0.2f;

  protected bool paused;
  /// <summary>
  /// Holds the enum's default value until the first unpaused LateUpdate copies the screen's state.
  /// </summary>
  protected ControlsTutorialScreen.State currentState;

  protected void Awake()
  {
    // Initialise all texts to be invisible
    SetTextInvisible(SelectBombText);
    SetTextInvisible(CutWireText);
    SetTextInvisible(SelectNewBombText);
    SetTextInvisible(SelectNewBombAText);
    SetTextInvisible(SelectNewBombBText);
    SetTextInvisible(PressButtonText);
    SetTextInvisible(PressButtonDeselectWiresText);
    SetTextInvisible(RotateText);
    SetTextInvisible(InspectText);
    SetTextInvisible(DeselectAndFinishText);
  }

  public void Pause()
  {
    paused = true;
  }

  public void Resume()
  {
    paused = false;
  }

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
      if (currentState == ControlsTutorialScreen.State.SelectBomb)
      {
        FadeInText(SelectBombText);
      }
      else
      {
        FadeOutText(SelectBombText);
      }

      // CutWireText stays up through PlacingNewBomb as well, so moving between those two states
      // causes no fade.
      if (currentState == ControlsTutorialScreen.State.CutWire || currentState == ControlsTutorialScreen.State.PlacingNewBomb)
      {
        FadeInText(CutWireText);
      }
      else
      {
        FadeOutText(CutWireText);
      }

      // This shared text covers both the A and B states, while each of the next two texts covers
      // only one of them.
      if (currentState == ControlsTutorialScreen.State.SelectNewBombA || currentState == ControlsTutorialScreen.State.SelectNewBombB)
      {
        FadeInText(SelectNewBombText);
      }
      else
      {
        FadeOutText(SelectNewBombText);
      }

      if (currentState == ControlsTutorialScreen.State.SelectNewBombA)
      {
        FadeInText(SelectNewBombAText);
      }
      else
      {
        FadeOutText(SelectNewBombAText);
      }

      if (currentState == ControlsTutorialScreen.State.SelectNewBombB)
      {
        FadeInText(SelectNewBombBText);
      }
      else
      {
        FadeOutText(SelectNewBombBText);
      }

      if (currentState == ControlsTutorialScreen.State.PressButton)
      {
        FadeInText(PressButtonText);
      }
      else
      {
        FadeOutText(PressButtonText);
      }

      if (currentState == ControlsTutorialScreen.State.PressButtonDeselectWires)
      {
        FadeInText(PressButtonDeselectWiresText);
      }
      else
      {
        FadeOutText(PressButtonDeselectWiresText);
      }

      if (currentState == ControlsTutorialScreen.State.Rotate)
      {
        FadeInText(RotateText);
      }
      else
      {
        FadeOutText(RotateText);
      }

      if (currentState == ControlsTutorialScreen.State.Inspect)
      {
        FadeInText(InspectText);
      }
      else
      {
        FadeOutText(InspectText);
      }

      if (currentState == ControlsTutorialScreen.State.DeselectAndFinish)
      {
        FadeInText(DeselectAndFinishText);
      }
      else
      {
        FadeOutText(DeselectAndFinishText);
      }
    }
  }

  protected void SetTextInvisible(TextMeshPro text)
  {
    SetTextTransparency(text, 0.0f);
  }

  /// <summary>
  /// With TextFadeInDuration 0.75 alpha rises by about 1.33 per second, or about 0.022 per frame at
  /// 60 fps, so a text goes from 0 to 1 in roughly 45 frames. The last step is not clamped and can
  /// end slightly above 1, which the &lt; 1 check then leaves alone.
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

  /// <summary>
  /// With TextFadeOutDuration 0.2 alpha falls by 5 per second, or about 0.083 per frame at 60 fps,
  /// so a fade-out takes about 12 frames and its last step can land below 0.
  /// </summary>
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
  /// Any positive alpha reactivates the object, which lets FadeInText bring back a text that Awake
  /// or a fade-out switched off. The LateUpdate driving the fades belongs to this component, so
  /// deactivating a text does not stop it.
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
