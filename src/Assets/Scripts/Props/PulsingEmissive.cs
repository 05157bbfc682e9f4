using UnityEngine;

namespace Assets.Scripts.Props
{
	/// <summary>
	/// Pulses the emission of the renderer's material between black and PulseColor while Pulsing.
	/// Sync restarts the pulse, so highlights switched on together pulse together.
	/// </summary>
	public class PulsingEmissive : MonoBehaviour
	{
		public Color PulseColor = Color.white;

		public float Period = 1f;

		public bool Pulsing;

		protected float startTime;

		protected Renderer targetRenderer;

		protected void Awake()
		{
			targetRenderer = GetComponent<Renderer>();
		}

		public void Sync()
		{
			startTime = Time.time;
		}

		protected void Update()
		{
			float intensity = 0f;
			if (Pulsing)
			{
				intensity = 0.5f - 0.5f * Mathf.Cos(2f * Mathf.PI * (Time.time - startTime) / Period);
			}
			targetRenderer.material.SetColor("_EmissionColor", PulseColor * intensity);
		}
	}
}
