/*
 * Force-finishes any enter or exit animation attached to a GameObject itself, then starts every
 * enter or every exit animation script found on it and its active descendants. Each found script
 * receives the same completion callback.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Menu.Animations
{
    public class MenuAnimationHelper
    {
        public static void CancelAndAnimateIn(GameObject go, Action onComplete)
        {
            // Only components on go itself are cancelled here; animation scripts on its
            // descendants are not cancelled before they are started again.
            CancelAndCompleteAnimations(go);
            MenuAnimateInBase[] InAnim = go.GetComponentsInChildren<MenuAnimateInBase>();

            foreach (MenuAnimateInBase animateInScript in InAnim)
            {
                animateInScript.AnimateIn(onComplete);
            }
        }

        public static void CancelAndAnimateOut(GameObject go, Action onComplete)
        {
            CancelAndCompleteAnimations(go);
            MenuAnimateOutBase[] OutAnim = go.GetComponentsInChildren<MenuAnimateOutBase>();

            foreach (MenuAnimateOutBase animateOutScript in OutAnim)
            {
                // MenuAnimateOutBase calls its stored handler each time a script completes, so
                // with three exit scripts under go, onComplete runs three times.
                animateOutScript.AnimateOut(onComplete);
            }
        }
        public static void CancelAndCompleteAnimations(GameObject go)
        {
            MenuAnimateInBase animIn = go.GetComponent<MenuAnimateInBase>();

            if (animIn != null)
            {
                animIn.CancelAndComplete();
            }

            MenuAnimateOutBase animOut = go.GetComponent<MenuAnimateOutBase>();

            if (animOut != null)
            {
                animOut.CancelAndComplete();
            }
        }
    }
}
