/*
 * Drives one knob LED with a lit object and an unlit renderer: on shows the lit object and hides
 * the unlit one, off does the reverse. Panic runs a coroutine that toggles between them every
 * PanicBlinkRate seconds, and the stored handle lets StartPanic stay idempotent and lets StopPanic
 * cancel it.
 */
using System.Collections;
using UnityEngine;

public class NeedyKnobLED : MonoBehaviour
{
	protected enum LightType
	{
		Strike, Pass
	}

	public float PanicBlinkRate;
	public Renderer InactiveLED;
	public GameObject PassLED;

	protected Coroutine panicCoroutine;

	protected void Awake ()
	{
		SetOff();
	}

	/// <summary>
	/// Does not stop an active blink by itself, so callers run StopPanic first.
	/// </summary>
	public void SetStrike()
	{
		SetOn(LightType.Strike);
	}

	[ContextMenu("SetPass")]
	public void SetPass()
	{
		StopPanic();
		SetOn(LightType.Pass);
	}

	[ContextMenu("PanicTest")]
	public void StartPanic()
	{
		if(panicCoroutine == null)
		{
			panicCoroutine = StartCoroutine(BlinkRoutine());
		}
	}

	public void StopPanic()
	{
		if (panicCoroutine != null)
		{
			StopCoroutine(panicCoroutine);
			panicCoroutine = null;
		}
	}

	/// <summary>
	/// Loops forever, each cycle taking two PanicBlinkRate waits; it ends only through StopPanic or
	/// when the object is disabled.
	/// </summary>
	protected IEnumerator BlinkRoutine()
	{
		while (true)
		{
			SetOn(LightType.Strike);
			yield return new WaitForSeconds(PanicBlinkRate);
			SetOff();
			yield return new WaitForSeconds(PanicBlinkRate);
		}
	}

	public void SetInactive()
	{
		StopPanic();
		SetOff();
	}

	protected void SetOn(LightType type)
	{
		PassLED.gameObject.SetActive(true);
		InactiveLED.enabled = false;
	}

	protected void SetOff()
	{
		PassLED.gameObject.SetActive(false);
		InactiveLED.enabled = true;
	}
}
