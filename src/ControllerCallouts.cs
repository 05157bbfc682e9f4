/*
 * Base for controller callout components, holding the tutorial screen they belong to, a pause flag
 * that Pause and Resume toggle, and an empty Reset hook for subclasses.
 */
using UnityEngine;

public class ControllerCallouts : MonoBehaviour
{
    protected bool paused;
    protected ControlsTutorialScreen.State currentState;

    [HideInInspector]
    public bool Disabled;

    protected ControlsTutorialScreen screen;

    public ControlsTutorialScreen Screen
    {
        get
        {
            return screen;
        }
        set
        {
            // Reset runs before the field changes, so an override still sees the old screen;
            // assigning the same screen again does not reset.
            if (screen != value)            
            {
                Reset();
                screen = value;
            }
        }
    }

    public virtual void Reset()
    {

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
