/*
 * On each enable, shows the renderer at full vertex alpha, then LeanTween fades the alpha from 1
 * to 0 over DimTime seconds and hides the renderer when done.
 */
using UnityEngine;

public class Flash : MonoBehaviour
{
	public float DimTime = 1f;
	protected VertexColor vertColour;

	// Use this for initialization
	protected void Awake()
	{
		vertColour = GetComponent<VertexColor>();
	}

	protected void OnEnable()
	{
		GetComponent<Renderer>().enabled = true;
		Color col = vertColour.VertColor;
		col.a = 1;
		vertColour.VertColor = col;
			
		LeanTween.value(gameObject, (float newValue) => 
		{
			Color co = vertColour.VertColor;
			co.a = newValue;
			vertColour.VertColor = co;
				
		}, 1, 0, DimTime).setOnComplete(() => 
			{
				GetComponent<Renderer>().enabled = false;
			});
	}
}
