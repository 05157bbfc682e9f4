/*
 * Fades the alpha of all child Images together with a LeanTween value tween, activating the images
 * before each fade and deactivating them when a fade ends at zero.
 */
using Assets.Scripts.Platform;
using UnityEngine;
using UnityEngine.UI;

public class LoadingOverlayImage : MonoBehaviour
{

	/// <summary>
	/// Starts from a child Image's alpha and is the start of each tween, so an interrupted fade
	/// resumes from where it stopped.
	/// </summary>
	protected float currentAlpha;
	public float DefaultFadeAlpha = .5f;
	public float DefaultFadeTime = .2f;

	private void Awake()
	{
		Image image = GetComponentInChildren<Image>();
		if (image != null)
		{
			currentAlpha = image.color.a;
		}
	}

	public void FadeIn()
	{
		FadeTo(DefaultFadeAlpha, DefaultFadeTime);
	}

	public void FadeOut()
	{
		FadeTo(0, DefaultFadeTime);
	}



	public void FadeTo(float targetAlpha, float time)
	{
		// Includes inactive images so ones hidden by an earlier fade-out are turned back on.
		Image[] images = GetComponentsInChildren<Image>(true);
		foreach( Image image in images ) {
			image.gameObject.SetActive (true);
		}

		LeanTween.cancel(gameObject);
		LeanTween.value(gameObject, SetAlpha, currentAlpha, targetAlpha, time).setEase(LeanTweenType.easeInOutQuad).setOnComplete(OnFadeComplete);
	}

	protected void SetAlpha(float val)
	{
		currentAlpha = val;
		Image[] images = GetComponentsInChildren<Image>();
		foreach (Image image in images)
		{
			image.color = new Color(image.color.r, image.color.g, image.color.b, val);
		}
	}

	protected void OnFadeComplete()
	{
		if (currentAlpha == 0)
		{
			Image[] images = GetComponentsInChildren<Image>();
			foreach (Image image in images)
			{
				image.gameObject.SetActive(false);
			}
		}
	}
}
