using System;
using System.Collections;
using DarkTonic.MasterAudio;
using log4net;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Props
{
	/// <summary>
	/// The snooze button toggles the buzzer. The face shows local time in 24-hour form.
	/// </summary>
	public class AlarmClock : MonoBehaviour, IButtonParent
	{
		protected static ILog logger = LogManager.GetLogger(typeof(AlarmClock));
		/// <summary>
		/// How far can the camera move away from alarm clock before the light glow is cut off?
		/// </summary>
		public float LightGlowDistance = 1f;

		/// <summary>
		/// The keypad button to toggle the alarm clock.
		/// </summary>
		public KeypadButton SnoozeButton;

		/// <summary>
		/// The text mesh that lists "ALARM".
		/// </summary>
		public TextMeshPro Text;

		/// <summary>
		/// The clock's text mesh.
		/// </summary>
		public TextMeshPro TimeText;

		/// <summary>
		/// The text mesh's glow shader.
		/// </summary>
		public VertexColor Glow;

		/// <summary>
		/// The anchor object, stuck to the last position it was at, which drives the Glow's position and color.
		/// </summary>
		public Transform LightGlowAnchor;

		protected bool isOn;
		protected PlaySoundResult alarmClockBuzzerSound;
		public float MaxAlarmClockBuzzerTime = 20.0f;

		protected Color glowFullColor;
		protected Color glowNoColor;
		protected float glowYPos;

		protected Renderer textRenderer;
		protected Renderer glowRenderer;
		protected float BlinkTime = 0.5f;
		/// <summary>
		/// -1 never matches a real minute, so the first LateUpdate always writes the time.
		/// </summary>
		protected int lastMinutesValue = -1;

		/// <summary>
		/// Start.
		/// </summary>
		protected virtual void Start()
		{
			SnoozeButton.ParentComponent = this;
			glowFullColor = Glow.VertColor;
			glowNoColor = glowFullColor;
			// Same color with zero alpha, so the lerp fades only the transparency.
			glowNoColor.a = 0f;
			// The glow height is captured at Start; LateUpdate holds the glow there as the anchor
			// moves.
			glowYPos = Glow.transform.position.y;
			textRenderer = TimeText.GetComponent<Renderer>();
			glowRenderer = Glow.GetComponent<Renderer>();
		}

		/// <summary>
		/// Late update.
		/// </summary>
		protected void LateUpdate()
		{
			// Move the glow anchor to the same x and y as its normal position, but with the glow's y pos.
			Vector3 anchorPos = LightGlowAnchor.transform.position;
			Vector3 glowPos = anchorPos;
			glowPos.y = glowYPos;
			Glow.transform.position = glowPos;

			// The glow differs from the anchor only in y, so t is the vertical offset squared over
			// LightGlowDistance squared, and Lerp clamps it. With distance 1 and an offset of 0.5,
			// t is 0.25 and alpha is 75% of full. At an offset of 1 or more the glow is clear.
			Glow.VertColor = Color.Lerp(glowFullColor, glowNoColor, Vector3.SqrMagnitude(anchorPos - glowPos) / (LightGlowDistance * LightGlowDistance));

			// Clock functionality
			UpdateTime();
		}

		/// <summary>
		/// Turn the alarm clock on.
		/// </summary>
		public void TurnOn()
		{
			logger.Debug("TurnOn");
			// Both isOn and the sound handle must be clear, so repeated calls never stack buzzers.
			// With the sound disabled, the clock never turns on.
			if (!isOn && alarmClockBuzzerSound == null && !DemoManager.Instance.Settings.DisableAlarmClockSound)
			{
				alarmClockBuzzerSound = MasterAudio.PlaySound3DFollowTransform("alarm_clock_beep", transform);
				// Snoozes itself after MaxAlarmClockBuzzerTime, 20 seconds by default.
				StartCoroutine(StopBuzzerAfterTime(MaxAlarmClockBuzzerTime));
				isOn = true;
				StartCoroutine(StartBlinking(BlinkTime));

				if (Events.EnvironmentEvents.OnAlarmClockChange != null)
				{
					Events.EnvironmentEvents.OnAlarmClockChange(isOn);
				}
			}
		}

		/// <summary>
		/// Turn the alarm clock buzzer off.
		/// </summary>
		public void TurnOff()
		{
			logger.Debug("TurnOff");
			if (isOn)
			{
				// Stops both the blink and the auto-stop coroutines. The renderers are therefore
				// re-enabled here, not by the blink loop.
				StopAllCoroutines();
				textRenderer.enabled = true;
				glowRenderer.enabled = true;

				if (alarmClockBuzzerSound != null)
				{
					alarmClockBuzzerSound.ActingVariation.Stop();
					alarmClockBuzzerSound = null;
				}
				MasterAudio.PlaySound3DFollowTransformAndForget("alarm_clock_snooze", transform);
				isOn = false;
				if (Events.EnvironmentEvents.OnAlarmClockChange != null)
				{
					Events.EnvironmentEvents.OnAlarmClockChange(isOn);
				}
			}
		}

		/// <summary>
		/// Coroutine for getting the alarm clock to turn off after a given time.
		/// </summary>
		protected IEnumerator StopBuzzerAfterTime(float time)
		{
			yield return new WaitForSeconds(time);
			TurnOff();
		}

		/// <summary>
		/// Toggles when the "snooze" button is pressed.
		/// </summary>
		/// <param name="index">The keypad index (ignored).</param>
		public bool ButtonDown(int index)
		{
			if (DemoManager.Instance.Settings.DisableAlarmClockSound)
			{
				// With the sound disabled, the button only clicks and the state never changes.
				MasterAudio.PlaySound3DFollowTransformAndForget("press-in", transform);
			}
			else if (isOn)
			{
				TurnOff();
			}
			else
			{
				TurnOn();
			}

			return false;
		}

		public bool ButtonUp(int index)
		{
			return false;
		}

		public bool IsLocked()
		{
			return false;
		}

		/// <summary>
		/// Update the time shown on the clock, every minute.
		/// </summary>
		protected void UpdateTime()
		{
		    var updateTime = DateTime.UtcNow.ToLocalTime();
			if (updateTime.Minute != lastMinutesValue)
			{
				// The text is rewritten only when the minute changes.
				string timeString = updateTime.ToString("HH:mm");
				TimeText.text = timeString;
				lastMinutesValue = updateTime.Minute;
			}
		}

		protected IEnumerator StartBlinking(float blinkTime)
		{
			while (isOn)
			{
				textRenderer.enabled = false;
				glowRenderer.enabled = false;
				// Each half of blinkTime is spent off, then on: 0.5 gives 0.25 s dark and 0.25 s
				// lit.
				yield return new WaitForSeconds(blinkTime / 2f);
				textRenderer.enabled = true;
				glowRenderer.enabled = true;
				yield return new WaitForSeconds(blinkTime / 2f);
			}
			// Reached when isOn goes false between waits; leaves the display visible.
			glowRenderer.enabled = true;
			textRenderer.enabled = true;
		}
	}
}
