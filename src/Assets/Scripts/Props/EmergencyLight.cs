using BombGame;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Props
{
	/// <summary>
	/// Light that cycles on and off with an alarm sound during emergencies.
	/// </summary>
	public class EmergencyLight : MonoBehaviour
	{
		/// <summary>
		/// The off duty cycle of the light while a minute or more remains on the countdown.
		/// </summary>
		public float InitialOffDutyCycle = 2f;

		/// <summary>
		/// The minimum off duty cycle of the light.
		/// </summary>
		public float MinOffDutyCycle = 0.75f;

		/// <summary>
		/// The on duty cycle of the light.
		/// </summary>
		public float OnDutyCycle = 1f;

		/// <summary>
		/// [Optional] Pick a lightmapping config to lerp when these lights go off.
		/// </summary>
		[Tooltip("Set this to change the lightmap config when the emergency light is active.")]
		public LightmapRoom LightmappingControl;

		/// <summary>
		/// Whether the ambient color should be changed for the emergency lights
		/// </summary>
		[Tooltip("Set this to change the ambient light when the emergency light is active.")]
		public bool ModifyAmbientTint;

		/// <summary>
		/// The ambient tint to make lights more red.
		/// </summary>
		[Tooltip("Set this to change the ambient light when the emergency light is active.")]
		public Color RealtimeAmbientTint;

		/// <summary>
		/// The tint for the real-time lights.
		/// </summary>
		[Tooltip("Set this to change the real-time lights when the emergency light is active.")]
		public Color RealtimeLightTint;

		/// <summary>
		/// The realtime lights to change.
		/// </summary>
		[Tooltip("Set this to change the real-time lights when the emergency light is active.")]
		public Light[] RealtimeLights;

		/// <summary>
		/// The color of the light bezel/bulb.
		/// </summary>
		[Tooltip("Set this to change the color property of materials when the emergency light is active.")]
		public Color RendererTint;

		/// <summary>
		/// The lights' renderers to tint (only the material at index 0).
		/// </summary>
		[Tooltip("Set this to change the color property of materials when the emergency light is active.")]
		public Renderer[] Renderers;

		/// <summary>
		/// The current off duty cycle of the light.
		/// </summary>
		protected float offDutyCycle;

		/// <summary>
		/// The previous ambient tint, stored to lerp back to.
		/// </summary>
		protected Color previousAmbientTint;

		/// <summary>
		/// The previous colors of the real-time lights, stored to lerp back to.
		/// </summary>
		protected Color[] previousLightColors;

		/// <summary>
		/// The previous colors of the renderers, stored to lerp back to.
		/// </summary>
		protected Color[] previousRendererColors;

		/// <summary>
		/// Whether the light is activated.
		/// </summary>
		protected bool isActivated;

		/// <summary>
		/// Store the original colors.
		/// </summary>
		private void Awake()
		{
			// Colors captured once here are what TurnLightOff restores. Any later change to these
			// lights is overwritten on the next off phase.
			previousLightColors = new Color[RealtimeLights.Length]; // Parallel to the realtime lights; same length and each is for the same index.
			for (int i = 0; i < RealtimeLights.Length; i++)
			{
				previousLightColors[i] = RealtimeLights[i].color;
			}

			previousRendererColors = new Color[Renderers.Length]; // Parallel to the renderers; same length and each is for the same index.
			for (int i = 0; i < Renderers.Length; i++)
			{
				// Renderer.material gives each renderer its own material instance, so tinting
				// leaves shared materials unchanged.
				previousRendererColors[i] = Renderers[i].material.color;
			}

			previousAmbientTint = RenderSettings.ambientLight;
		}

		/// <summary>
		/// Activate the emergency lights instantly.
		/// </summary>
		[ContextMenu("Activate")]
		public void Activate()
		{
			// The light turns on at once, with the alarm sound, on the first loop pass.
			isActivated = true;
			StartCoroutine(CycleCoroutine());
		}

		/// <summary>
		/// Deactivate the emergency lights, which will prevent it from turning on again once the current cycle ends.
		/// </summary>
		[ContextMenu("Deactivate")]
		public void Deactivate()
		{
			// The flag is checked only at the top of the loop, so the current on and off phases
			// finish and the light ends off.
			isActivated = false;
		}

		/// <summary>
		/// Turns the light on.
		/// </summary>
		protected void TurnLightOn()
		{
			// Optional: skipped when no lightmap control is set.
			if (LightmappingControl != null)
			{
				LightmappingControl.SetConfig(FacilityRoom.LIGHTS_EMERGENCY_NAME, false);
			}

			for (int i = 0; i < RealtimeLights.Length; i++)
			{
				RealtimeLights[i].color = RealtimeLightTint;
			}

			for (int i = 0; i < Renderers.Length; i++)
			{
				Renderers[i].material.color = RendererTint;
			}

			// The ambient light is changed and restored only when ModifyAmbientTint is set.
			if (ModifyAmbientTint)
			{
				RenderSettings.ambientLight = RealtimeAmbientTint;
			}

			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("emergencyalarm", transform);
		}

		/// <summary>
		/// Turns the light off.
		/// </summary>
		protected void TurnLightOff()
		{
			if (LightmappingControl != null)
			{
				LightmappingControl.SetConfig(FacilityRoom.LIGHTS_NORMAL_NAME, false);
			}

			for (int i = 0; i < RealtimeLights.Length; i++)
			{
				RealtimeLights[i].color = previousLightColors[i];
			}

			for (int i = 0; i < Renderers.Length; i++)
			{
				Renderers[i].material.color = previousRendererColors[i];
			}

			if (ModifyAmbientTint)
			{
				RenderSettings.ambientLight = previousAmbientTint;
			}
		}

		/// <summary>
		/// Coroutine for cycling the emergency light.
		/// </summary>
		protected IEnumerator CycleCoroutine()
		{
			while (isActivated)
			{
				TurnLightOn();
				// The on phase is always OnDutyCycle long, whatever time remains.
				yield return new WaitForSeconds(OnDutyCycle);
				TurnLightOff();

				// Calculate off duty cycle according to remaining gameplay time.
				offDutyCycle = Mathf.Lerp(MinOffDutyCycle, InitialOffDutyCycle, SceneManager.Instance.GameplayState.GetTimeRemaining() / 60f);
				
				// Lerp clamps t, so 60 s or more left gives InitialOffDutyCycle (2 s by default).
				// 30 s gives 0.75 + 1.25 × 0.5 = 1.375 s, and 0 s gives MinOffDutyCycle.
				yield return new WaitForSeconds(offDutyCycle);
			}
		}
	}
}
