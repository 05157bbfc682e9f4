using UnityEngine;

/// <summary>
/// One panel of the learn-more walkthrough. MoveToPosition turns it about RotationAxis to an angle
/// and fades its children to an opacity over MoveDuration; a panel faded out completely is hidden.
/// </summary>
public class AnimatedPanel : MonoBehaviour
{
	public Vector3 RotationAxis = Vector3.right;
	public float MoveDuration = 0.5f;
	public LeanTweenType TweenType = LeanTweenType.easeInOutQuad;

	protected float currentRotation;
	protected float currentOpacity = 1f;
	protected LTDescr tween;

	public void MoveToPosition(float rotation, float opacity)
	{
		CancelTween();

		if (opacity > 0f)
		{
			gameObject.SetActive(true);
		}

		if (MoveDuration <= 0f || !gameObject.activeInHierarchy)
		{
			Apply(rotation, opacity);
			return;
		}

		float startRotation = currentRotation;
		float startOpacity = currentOpacity;
		tween = LeanTween.value(gameObject, 0f, 1f, MoveDuration)
			.setEase(TweenType)
			.setOnUpdate((float t) =>
			{
				Apply(Mathf.Lerp(startRotation, rotation, t), Mathf.Lerp(startOpacity, opacity, t));
			})
			.setOnComplete(() =>
			{
				tween = null;
				Apply(rotation, opacity);
			});
	}

	public void Pause()
	{
		if (tween != null)
		{
			tween.pause();
		}
	}

	public void Resume()
	{
		if (tween != null)
		{
			tween.resume();
		}
	}

	/// <summary>
	/// Stops any movement and leaves the panel where it is.
	/// </summary>
	public void Cleanup()
	{
		CancelTween();
	}

	protected void CancelTween()
	{
		if (tween != null)
		{
			tween.cancel();
			tween = null;
		}
	}

	protected void Apply(float rotation, float opacity)
	{
		currentRotation = rotation;
		currentOpacity = opacity;
		transform.localRotation = Quaternion.AngleAxis(rotation, RotationAxis);

		ChildTransparency childTransparency = GetComponent<ChildTransparency>();
		if (childTransparency != null)
		{
			childTransparency.Transparency = opacity;
		}

		if (opacity <= 0f)
		{
			gameObject.SetActive(false);
		}
	}
}
