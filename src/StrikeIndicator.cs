/*
 * Drives the bomb's strike display. NumIndicators picks the mesh and shows that many indicator
 * slots, and StrikeCount marks the first strikes red. When the count reaches the number of slots,
 * BlinkRoutine flashes every indicator until a new count is lower or the bomb is solved. The
 * bomb-solved handler is subscribed only while the component is enabled.
 */
using System.Collections;
using UnityEngine;

public class StrikeIndicator : MonoBehaviour
{
	public GameObject WithStrikesMesh;
	public GameObject WithoutStrikesMesh;
	public GameObject[] InactiveStrikeIndicators;
	public VertexColor[] ActiveStrikeIndicators;

	public Color RedColour;
	public Color GreenColour;

	public float PanicBlinkRate;

	private int numIndicators;
	private int strikeCount;

	public int NumIndicators
	{
		get { return numIndicators; }
		set
		{
			// The upper clamp is the number of active indicators, so values above it show every
			// slot.
			numIndicators = Mathf.Clamp(value, 0, ActiveStrikeIndicators.Length);
			WithStrikesMesh.SetActive(numIndicators > 0);
			WithoutStrikesMesh.SetActive(numIndicators == 0);
			for (int i = 0; i < ActiveStrikeIndicators.Length; i++)
			{
				InactiveStrikeIndicators[i].gameObject.SetActive(i < numIndicators);
			}
			for (int i = 0; i < ActiveStrikeIndicators.Length; i++)
			{
				ActiveStrikeIndicators[i].gameObject.SetActive(i < numIndicators);
			}
		}
	}

	public int StrikeCount
	{
		get { return strikeCount; }
		set
		{
			// Clamped to the current slot count, so NumIndicators should be set first: with 3
			// slots, a value of 5 becomes 3 and starts blinking.
			strikeCount = Mathf.Clamp(value, 0, numIndicators);
			for (int i = 0; i < InactiveStrikeIndicators.Length; i++)
			{
				if (i < strikeCount)
				{
					InactiveStrikeIndicators[i].GetComponent<Renderer>().enabled = false;
					ActiveStrikeIndicators[i].GetComponent<Renderer>().enabled = true;
					ActiveStrikeIndicators[i].VertColor = RedColour;
				}
				else
				{
					InactiveStrikeIndicators[i].GetComponent<Renderer>().enabled = true;
					ActiveStrikeIndicators[i].GetComponent<Renderer>().enabled = false;
				}
			}
			// This also holds when both values are 0, so a bomb with no strike slots starts
			// blinking.
			if (strikeCount == numIndicators)
			{
				StartPanic();
			}
			else
			{
				StopPanic();
			}
		}
	}

	#region Unity Lifecycle

	protected static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(StrikeIndicator));

	protected void Awake()
	{
		// A mismatch is only logged; the loops below still index both arrays by the same position.
		if (InactiveStrikeIndicators.Length != ActiveStrikeIndicators.Length)
		{
			Logger.Error("InactiveStrikeIndicators is not the same length as ActiveStrikeIndicators!");
		}
		SetAllIndicatorsOff();
	}

	protected void OnEnable()
	{
		Events.BombEvents.OnBombSolved += OnBombSolved;
	}

	protected void OnDisable()
	{
		Events.BombEvents.OnBombSolved -= OnBombSolved;
	}

	#endregion

	#region Private Methods

	protected void StartPanic()
	{
		StartCoroutine(BlinkRoutine());
	}

	protected void StopPanic()
	{
		// Stops every coroutine on this component, including all running blink routines.
		StopAllCoroutines();
	}

	/// <summary>
	/// The indicators stay in whichever half of the blink they were in when the routine was
	/// stopped.
	/// </summary>
	protected IEnumerator BlinkRoutine()
	{
		while (true)
		{
			SetAllIndicatorsOn(RedColour);
			yield return new WaitForSeconds(PanicBlinkRate);

			SetAllIndicatorsOff();
			yield return new WaitForSeconds(PanicBlinkRate);
		}
	}

	/// <summary>
	/// This only stops the blinking and does not reset the indicators.
	/// </summary>
	protected void OnBombSolved()
	{
		StopPanic();
	}

	protected void OnBomDetonated()
	{
		StopPanic();
		SetAllIndicatorsOff();
	}

	/// <summary>
	/// Lights every indicator, whatever the strike count.
	/// </summary>
	protected void SetAllIndicatorsOn(Color newColour)
	{
		for (int i = 0; i < InactiveStrikeIndicators.Length; i++)
		{
			InactiveStrikeIndicators[i].GetComponent<Renderer>().enabled = false;
			ActiveStrikeIndicators[i].GetComponent<Renderer>().enabled = true;
			ActiveStrikeIndicators[i].VertColor = newColour;

		}
	}

	protected void SetAllIndicatorsOff()
	{
		for (int i = 0; i < InactiveStrikeIndicators.Length; i++)
		{
			InactiveStrikeIndicators[i].GetComponent<Renderer>().enabled = true;
			ActiveStrikeIndicators[i].GetComponent<Renderer>().enabled = false;
		}
	}

	#endregion
}
