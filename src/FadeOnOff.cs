/*
 * Each unpaused frame moves ChildTransparency.Transparency toward 1 when Visible, or toward 0
 * otherwise, clamped to 0..1. UpdateImmediate jumps straight to the end value.
 */
using UnityEngine;

[RequireComponent(typeof(ChildTransparency))]
public class FadeOnOff : MonoBehaviour
{
  [HideInInspector]
  public bool Visible = true;
  public float FadeSpeed = 10.0f;

  protected ChildTransparency childTransparency;
  protected bool paused;

  protected void Awake()
  {
    childTransparency = GetComponent<ChildTransparency>();
  }

  protected void Update()
  {
    if (!paused)
    {
      // With FadeSpeed 10 a full fade takes 0.1 s, about 6 frames at 60 fps.
      float transparency = childTransparency.Transparency + (Visible ? 1.0f : -1.0f) * FadeSpeed * Time.deltaTime;
      transparency = Mathf.Clamp(transparency, 0.0f, 1.0f);

      childTransparency.Transparency = transparency;
    }
  }

  public void UpdateImmediate()
  {
    childTransparency.Transparency = Visible ? 1.0f : 0.0f;
  }

  public void Pause()
  {
    paused = true;
  }

  public void Resume()
  {
    paused = false;
  }
}
