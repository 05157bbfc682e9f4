/*
 * Shows a 0 to 1 Value by moving and scaling the Fill between positions captured in Awake, and
 * hides the fill at zero.
 */
using UnityEngine;

public class DeathBar : MonoBehaviour
{
	public Transform Fill;

	protected Vector3 fullLocalPosition, zeroLocalPosition;
	protected float fullScale;

	/// <summary>
	/// Starting at -1 makes Awake's assignment of 0 differ from the stored value, so the bar is
	/// updated once.
	/// </summary>
	protected float value = -1.0f;

	public float Value
	{
		get { return value; }
		set
		{
			float clampedValue = Mathf.Clamp(value, 0.0f, 1.0f);
			if (this.value != clampedValue)
			{
				this.value = clampedValue;
				if (this.value <= 0.0f)
				{
					Fill.GetComponent<Renderer>().enabled = false;
				}
				else
				{

					Fill.GetComponent<Renderer>().enabled = true;
					Fill.localPosition = Vector3.Lerp(zeroLocalPosition, fullLocalPosition, clampedValue);
					Vector3 newScale = Fill.localScale;
					newScale.y = Mathf.Lerp(0, fullScale, clampedValue);
					Fill.localScale = newScale;
				}
			}
		}
	}

	#region Unity Lifecycle

	protected void Awake()
	{
		fullLocalPosition = Fill.localPosition;
		zeroLocalPosition = Fill.localPosition;
		// The empty position is moved half of the fill's world height along z, so the shrinking
		// fill collapses toward that end.
		zeroLocalPosition.z += Fill.lossyScale.y / 2;
		fullScale = Fill.localScale.y;

		Value = 0.0f;
	}

	#endregion
}
