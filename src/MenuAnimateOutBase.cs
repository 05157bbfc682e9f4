/*
 * Base for exit animations: it holds duration, delay and easing settings, stores the callback
 * passed to AnimateOut, and gives subclasses TweenCompleted to fire it. Subclasses call
 * base.AnimateOut first, then TweenCompleted when they finish or are cancelled.
 */
using System;
using log4net;
using UnityEngine;

public abstract class MenuAnimateOutBase : MonoBehaviour
{
    protected static readonly ILog logger = LogManager.GetLogger(typeof(MenuAnimateInBase));

    public float OutDuration = 0.5f;
    public LeanTweenType TweenType = LeanTweenType.linear;
    public float OutDelay;
    protected Action completeHandler;

    /// <summary>
    /// The ContextMenu entry runs the animation from the Inspector with no callback.
    /// </summary>
    [ContextMenu("AnimateOut")]
    public void TestAnimateOut()
    {
        AnimateOut(null);
    }

    public virtual void AnimateOut(Action onComplete)
    {
        // A handler still stored means an earlier AnimateOut has not completed. It is logged and
        // replaced, so that earlier caller is never called back.
        if (completeHandler != null)
        {
            logger.Error("onComplete was not null! This is bad!");
        }
        
        completeHandler = onComplete;
    }

    protected void TweenCompleted()
    {
        if (completeHandler != null)
        {
            completeHandler();
            // The handler is cleared after the call, so a later TweenCompleted, such as from
            // CancelAndComplete after a natural finish, does nothing.
            completeHandler = null;
        }
    }

    public abstract void Pause();

    public abstract void Resume();

    public abstract void CancelAndComplete();
}
