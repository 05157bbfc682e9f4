using System.Collections;
using BombGame;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Assets.Scripts.Props
{
	/// <summary>
	/// Represents a ceiling light, which can be turned on, turned off or set buzzing.
	/// </summary>
	public class CeilingLight : MonoBehaviour
	{
		/// <summary>
		/// The length of full light buzz sound.
		/// </summary>
		protected static readonly float buzzFullDuration = 1.57f;

		/// <summary>
		/// The length of the short version light buzz sound.
		/// </summary>
		protected static readonly float buzzShortDuration = 0.611f;

		/// <summary>
		/// Pick a lightmapping config to lerp when these lights go off.
		/// </summary>
		public LightmapRoom LightmappingControl;

		/// <summary>
		/// Transform to play the buzz sound from.
		/// </summary>
		public Transform BuzzSoundPosition;

		/// <summary>
		/// The current state.
		/// </summary>
		protected LightState currentState = LightState.Off;

		/// <summary>
		/// Sets the light on.
		/// </summary>
		public virtual void TurnOn(bool isPacingEvent)
		{
			// Each state method does nothing when already in its state, so switch and buzz sounds
			// never repeat.
			if (currentState != LightState.On)
			{
				if (isPacingEvent)
				{
					// A pacing event only removes the override and leaves the base config as it
					// was. After KillLights the room therefore stays dark.
					LightmappingControl.ClearOverrideConfig();
				}
				else
				{
					// Otherwise the base config is reset to normal lights, with a switch sound.
					LightmappingControl.SetConfig(FacilityRoom.LIGHTS_NORMAL_NAME, false);
					MasterAudio.PlaySound3DAtTransformAndForget("switch", transform);
				}

				currentState = LightState.On;
			}
		}

		/// <summary>
		/// Sets the light off, with or without a sound.
		/// </summary>
		public virtual void TurnOff(bool playSwitchSound)
		{
			if (currentState != LightState.Off)
			{
				LightmappingControl.SetOverrideConfig(FacilityRoom.LIGHTS_OFF_NAME);

				if (playSwitchSound)
				{
					MasterAudio.PlaySound3DAtTransformAndForget("switch", transform);
				}

				currentState = LightState.Off;
			}
		}

		/// <summary>
		/// Sets the light buzzing, with a sound.
		/// </summary>
		public virtual void BuzzLights(bool fullSound)
		{
			if (currentState != LightState.Buzz)
			{
				LightmappingControl.SetOverrideConfig(FacilityRoom.LIGHTS_BUZZ_NAME);

				if (fullSound)
				{
					// The buzz sound is not tracked, so it plays out in full even if the state
					// changes.
					MasterAudio.PlaySound3DFollowTransform("light_buzz", BuzzSoundPosition);
				}
				else
				{
					MasterAudio.PlaySound3DFollowTransform("light_buzz_short", BuzzSoundPosition);
				}

				currentState = LightState.Buzz;
			}
		}

		/// <summary>
		/// Make the lights buzz and turn them off for ten seconds.
		/// </summary>
		public IEnumerator CutTheLightsRoutine()
		{
			BuzzLights(true);
			// Waits the full 1.57 s buzz before cutting the lights. Two 5 s waits then keep them
			// off for 10 s, and a 0.611 s short buzz follows before they return: about 12.2 s in
			// all.
			yield return new WaitForSeconds(buzzFullDuration);
			TurnOff(false);
			yield return new WaitForSeconds(5.0f);

			yield return new WaitForSeconds(5.0f);
			BuzzLights(false);
			yield return new WaitForSeconds(buzzShortDuration);
			// Takes the pacing path, so a light killed earlier is not relit.
			TurnOn(true);
		}

		/// <summary>
		/// Turns off the lights permanently, so they cannot be turned on (even during pacing events).
		/// </summary>
		public virtual void KillLights()
		{
			// Sets the base config, which the pacing TurnOn never replaces; currentState is left
			// unchanged.
			LightmappingControl.SetConfig(FacilityRoom.LIGHTS_OFF_NAME, false);
		}

		protected enum LightState { On, Off, Buzz }
	}
}
