/*
 * Fades the loading label in from zero opacity or out and stopped through its PulseChildOpacity,
 * also from the Inspector context menu.
 */
using UnityEngine;

public class LoadingOverlayLabel : MonoBehaviour
{
	public PulseChildOpacity ChildOpacity;

	[ContextMenu("Enable")]
	public void Enable()
	{
		ChildOpacity.Opacity = 0;
		ChildOpacity.SetAnimation(PulseChildOpacity.AnimationState.FadeIn);
	}

	[ContextMenu("Disable")]
	public void Disable()
	{
		ChildOpacity.SetAnimation(PulseChildOpacity.AnimationState.FadeOutAndStop);
	}
}
