using System;
using log4net;
using UnityEngine;

/// <summary>
/// Base for in animations: holds the single completion handler and defines pause, resume and
/// cancel for subclasses.
/// </summary>
public abstract class MenuAnimateInBase : MonoBehaviour
{
    protected static readonly ILog logger = LogManager.GetLogger(typeof(MenuAnimateInBase));

    public float InDuration = 0.5f;
    public LeanTweenType TweenType = LeanTweenType.linear;
    public float InDelay;

    /// <summary>
    /// Whether a screen entering waits for this animation before it counts as entered.
    /// </summary>
    public bool WaitForComplete = true;

    protected Action completeHandler;

    /// <summary>
    /// Plays the animation with no completion handler.
    /// </summary>
    [ContextMenu("AnimateIn")]
    public void AnimateIn()
    {
        AnimateIn(null);
    }

    /// <summary>
    /// Only one handler is kept; a new call replaces a pending one, which then never runs, so this
    /// is logged as an error.
    /// </summary>
    public virtual void AnimateIn(Action onComplete)
    {
        if (completeHandler != null)
        {
            logger.Error("onComplete was not null! This is bad!");
        }

        completeHandler = onComplete;
    }

    /// <summary>
    /// The handler is cleared before it runs, so completing a second time does nothing.
    /// </summary>
    protected void TweenCompleted()
    {
        if (completeHandler != null)
        {
            Action handler = completeHandler;
            completeHandler = null;
            handler();
        }
    }

    public abstract void Pause();

    public abstract void Resume();

    public abstract void CancelAndComplete();
}
