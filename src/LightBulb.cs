/*
 * Sets a bulb's Brightness by scaling and showing its glow and by writing the value to the
 * material's blend property.
 */
using UnityEngine;

public class LightBulb : MonoBehaviour
{
	public VertexColor Glow;

	/// <summary>
	/// Starting at -1 makes Awake's assignment of 0 run the full update.
	/// </summary>
	protected float brightness = -1.0f;

	protected static readonly string blendPropertyName = "_Blend";

	public float Brightness
	{
		get { return brightness; }
		set
		{
			if (brightness != value)
			{
				brightness = value;
				if (brightness > 0.0f)
				{
					Glow.GetComponent<Renderer>().enabled = true;
					Glow.transform.localScale = Vector3.one * brightness;
				}
				else
				{
					Glow.GetComponent<Renderer>().enabled = false;
				}

				GetComponent<Renderer>().material.SetFloat(blendPropertyName, brightness);
			}
		}
	}

	#region Unity Lifecycle

	protected void Awake()
	{
		Brightness = 0.0f;
		// Reading material creates a per-object material copy, which is handed over for
		// destruction with this object.
		InstanceDestroyer.AddObjectToDestroy(gameObject, GetComponent<Renderer>().material);
	}

	#endregion
}
