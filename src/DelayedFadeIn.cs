/*
 * Each frame, moves this object's VertexColor or TextMeshPro alpha toward Visible. After Visible
 * turns on it waits Delay seconds and then fades in; when Visible turns off it fades out. The
 * renderer is disabled whenever alpha reaches zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DelayedFadeIn : MonoBehaviour
{
	public float Delay;

	[HideInInspector]
	public bool Visible;

	protected float value;

	protected float delayValue;

	protected VertexColor fadeableVertexColor;

	protected TextMeshPro fadeableTextMesh;

	protected float fadeInSpeed = 1.5f;

	protected float fadeOutSpeed = 4f;

	private void Start()
	{
		value = 0f;
		delayValue = 0f;
		fadeableVertexColor = GetComponent<VertexColor>();
		// VertexColor takes priority; the TextMeshPro is looked up only when no VertexColor
		// exists.
		if (fadeableVertexColor == null)
		{
			fadeableTextMesh = GetComponent<TextMeshPro>();
		}
	}

	private void Update()
	{
		if (Visible && value < 1f)
		{
			if (delayValue < Delay)
			{
				delayValue += Time.deltaTime;
			}
			else
			{
				// At 1.5 per second a full fade-in takes about 0.67 seconds; the fade-out below,
				// at 4 per second, takes 0.25.
				value += fadeInSpeed * Time.deltaTime;
				if (value > 1f)
				{
					value = 1f;
				}
			}
		}
		else if (!Visible && value > 0f)
		{
			value -= fadeOutSpeed * Time.deltaTime;
			if (value < 0f)
			{
				value = 0f;
			}
		}
		// The delay resets only once the object is fully faded out, so turning Visible off and
		// back on mid-fade resumes without waiting again.
		if (!Visible && value == 0f)
		{
			delayValue = 0f;
		}
		SetFade(value);
	}

	private void SetFade(float value)
	{
		if (value > 0f)
		{
			if (fadeableVertexColor != null)
			{
				fadeableVertexColor.GetComponent<Renderer>().enabled = true;
				fadeableVertexColor.VertColor = new Color(1f, 1f, 1f, Mathf.Clamp(value, 0f, 1f));
			}
			else
			{
				fadeableTextMesh.GetComponent<Renderer>().enabled = true;
				Color color = fadeableTextMesh.color;
				color.a = value;
				fadeableTextMesh.color = color;
			}
		}
		else if (fadeableVertexColor != null)
		{
			fadeableVertexColor.GetComponent<Renderer>().enabled = false;
		}
		else
		{
			fadeableTextMesh.GetComponent<Renderer>().enabled = false;
		}
	}
}
