using System.Collections;
using UnityEngine;

/// <summary>
/// A module's status light: off until the module passes, then green; a strike flashes it red.
/// </summary>
public class StatusLight : MonoBehaviour
{
	public GameObject InactiveLight;
	public GameObject PassLight;
	public GameObject StrikeLight;

	public float StrikeFlashTime = 1f;

	protected bool isPassed;

	protected void Awake()
	{
		SetInActive();
	}

	public void SetInActive()
	{
		isPassed = false;
		Show(InactiveLight);
	}

	public void SetPass()
	{
		StopAllCoroutines();
		isPassed = true;
		Show(PassLight);
	}

	/// <summary>
	/// Shows red for StrikeFlashTime, then goes back to off or green.
	/// </summary>
	public void FlashStrike()
	{
		if (gameObject.activeInHierarchy)
		{
			StopAllCoroutines();
			StartCoroutine(FlashStrikeRoutine());
		}
	}

	protected IEnumerator FlashStrikeRoutine()
	{
		Show(StrikeLight);
		yield return new WaitForSeconds(StrikeFlashTime);
		Show(isPassed ? PassLight : InactiveLight);
	}

	protected void Show(GameObject light)
	{
		InactiveLight.SetActive(light == InactiveLight);
		PassLight.SetActive(light == PassLight);
		StrikeLight.SetActive(light == StrikeLight);
	}
}
