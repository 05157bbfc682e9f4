using Assets.Scripts.Input;
using UnityEngine;

/// <summary>
/// Provides interactive functionality for a game object
/// </summary>
public class InteractiveObject : MonoBehaviour
{
	// Delegate for functions to receive an interact event
	public delegate void InteractiveEvent(InteractiveObject obj);

	// Delegate for functions to receive a mouse event
	public delegate void MouseEvent(InteractiveObject obj, MouseButtons button);

	// Delegate for functions to receive an analog event
	public delegate void AnalogEvent(InteractiveObject obj, float horizontal, float vertical);

    // Delegate for functions that receive a changed menu direction
    public delegate bool DirectionEvent(InteractiveObject obj, BombGame.Direction direction);

    /// <summary>
    /// What to do when this object is interacted with
    /// </summary>
    [Tooltip("Called when this Object is interacted with")]
	public InteractiveEvent OnInteract;

	/// <summary>
	/// What to do when this object has an interaction cancelled
	/// </summary>
	[Tooltip("Called when this Object Ends the interaction")]
	public InteractiveEvent OnInteractEnded;

	/// <summary>
	/// What to do when this object receieves a mouse down event
	/// </summary>
	[Tooltip("Called when a mouse button is pressed down")]
	public MouseEvent OnMouseDown;

	/// <summary>
	/// What to do when this object receieves a mouse up event
	/// </summary>
	[Tooltip("Called when a mouse button is released")]
	public MouseEvent OnMouseUp;

	/// <summary>
	/// What to do when this object receives an analog event
	/// </summary>
	[Tooltip("Called when analog input changes")]
	public AnalogEvent OnHandleAnalog;

    /// <summary>
    /// What to do when this object receives a direction event
    /// </summary>
    [Tooltip("Called when directional input pressed")]
    public DirectionEvent OnHandleDirection;

    /// <summary>
    /// Private, represents whether or not we're currently being interacted with
    /// </summary>
    protected bool isInteracting;

    /// <summary>
    /// Interacts with this object
    /// </summary>
    public virtual void Interact()
	{
		isInteracting = true;
		if(OnInteract != null)
		{
			OnInteract(this);
		}
	}

	/// <summary>
	/// Ends our interaction with this object
	/// </summary>
	public virtual void InteractEnded()
	{
		// The ended callback fires only if Interact ran first. A second InteractEnded does
		// nothing.
		if(isInteracting && OnInteractEnded != null)
		{
			OnInteractEnded(this);
		}
		
		isInteracting = false;
	}

	/// <summary>
	/// Returns if this object is currently being interacted with
	/// </summary>
	/// <returns></returns>
	public virtual bool IsInteracting()
	{
		return isInteracting;
	}

	public virtual void InputMouseDown(MouseButtons button)
	{
		if(OnMouseDown != null)
		{
			OnMouseDown(this, button);
		}
	}

	public virtual void InputMouseUp(MouseButtons button)
	{
		if(OnMouseUp != null)
		{
			OnMouseUp(this, button);
		}
	}

	public virtual void HandleAnalog(float horizontal, float vertical)
	{
		if(OnHandleAnalog != null)
		{
			OnHandleAnalog(this, horizontal, vertical);
		}
	}

    /// <summary>
    /// Returns false when no handler is set. With several handlers only the last one's result is
    /// kept.
    /// </summary>
    public virtual bool HandleDirection(BombGame.Direction direction)
    {
        bool handled = false;
        if(OnHandleDirection != null)
        {
            handled |= OnHandleDirection(this, direction);
        }

        return handled;
    }
}
