using UnityEngine;

namespace Assets.Scripts.Props
{
	/// <summary>
	/// Makes a renderer's emission pulse from dark to EmissiveColor and back while Pulsing is on,
	/// e.g. to call out a controller button during the controls tutorial.
	/// </summary>
	public class PulsingEmissive : MonoBehaviour
	{
		/// <summary>
		/// The emission at the peak of a pulse.
		/// </summary>
		public Color EmissiveColor = Color.white;

		/// <summary>
		/// Seconds from dark to peak and back to dark.
		/// </summary>
		public float Period = 1f;

		/// <summary>
		/// Off: the emission is dark.
		/// </summary>
		public bool Pulsing { get; set; }

		protected float pulseStartTime;
		protected float currentIntensity = -1f;

		/// <summary>
		/// Restarts the pulse from dark, so every emissive synced in the same frame pulses in step.
		/// </summary>
		public void Sync()
		{
			pulseStartTime = Time.time;
		}

		protected void Update()
		{
			float intensity = 0f;
			if (Pulsing && Period > 0f)
			{
				float phase = (Time.time - pulseStartTime) / Period;
				intensity = 0.5f - 0.5f * Mathf.Cos(phase * 2f * Mathf.PI);
			}

			// The material is written only when the value changes, so a dark emissive costs nothing.
			Renderer emissiveRenderer = GetComponent<Renderer>();
			if (intensity != currentIntensity && emissiveRenderer != null)
			{
				currentIntensity = intensity;
				emissiveRenderer.material.SetColor("_EmissionColor", EmissiveColor * intensity);
			}
		}
	}
}
