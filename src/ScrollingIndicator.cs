using UnityEngine;

public class ScrollingIndicator : MonoBehaviour
{
	public Transform IndicatorMarker;

	public float FreezeTime;
	public float CatchUpDuration;

	// Temporary variable so we can sub in for one point of a vector - there's tons of other ways to make this work, this just seemed easiest
	public float TempTweenVar;

	protected bool isCatchingUp;
	protected float currentValue;
	protected RhythmMaker rhythmMaker;

	public virtual void Init(RhythmMaker rhythm)
	{
		this.rhythmMaker = rhythm;
	}

	public virtual void Freeze ()
	{
		// We want to freeze for FreezeTime seconds, then catch up to where we should have been after the catch up duration
		var targetValue = this.currentValue + (float)rhythmMaker.TimeToValue(FreezeTime + CatchUpDuration);

		TempTweenVar = this.currentValue;
		LeanTween.value(gameObject, TempTweenVar, targetValue, CatchUpDuration)
			.setDelay(FreezeTime)
			.setEase(LeanTweenType.easeInSine)
			.setOnUpdate((float val) =>
			{
				TempTweenVar = val;
				UpdateTexture(TempTweenVar);
			})
			.setOnComplete(() =>
			{
				isCatchingUp = false;
			});

		// Set after scheduling; UpdateScroll ignores the beat value until the tween completes. A
		// second Freeze during catch-up starts another tween from the stale currentValue.
		isCatchingUp = true;
	}

	public virtual void UpdateScroll (float value)
	{
		// currentValue is not updated while catching up, so a Freeze at that time uses the value
		// from before the previous freeze.
		if (!isCatchingUp)
		{
			this.currentValue = value;
			UpdateTexture(this.currentValue);
		}
	}

	protected virtual void UpdateTexture(float value)
	{
		// The indicator value starts at the lowest point in the texture (0.8333...)
		// and should move up to the original value (1)
		float textureValue = 1f - (1f/6f);
		textureValue += value;

		// Bring it into the 0-1 range
		while (textureValue >= 1)
		{
			textureValue -= 1;
		}

		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0f, textureValue);
	}
}
