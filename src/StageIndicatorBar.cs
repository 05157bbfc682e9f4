/*
 * Builds NumStages off and on LED pairs spaced evenly across a fixed height when Awake runs, and
 * SetStage shows the first stageNum of them as lit.
 */
using UnityEngine;

public class StageIndicatorBar : MonoBehaviour
{
	public int NumStages;

	protected GameObject[] LED_Off;
	protected GameObject[] LED_On;

	#region Unity Lifecycle

	public void Awake()
	{
		float totalHeight = 0.105f;
		// Dividing by NumStages + 1 leaves equal gaps at both ends; with 3 stages the spacing is
		// 0.02625, so the LEDs sit at z = -0.02625, 0 and 0.02625.
		float spacing = totalHeight / (NumStages + 1);
		float zPos = (-totalHeight / 2) + spacing;
		float yPos = 0;

		LED_Off = new GameObject[NumStages];
		LED_On = new GameObject[NumStages];

		for (int i = 0; i < NumStages; i++)
		{
			GameObject stage = Instantiate(Prefabs.Instance.StageIndicatorLED_Off);
			stage.name = string.Format("LED_Off_{0}", i);
			stage.transform.parent = transform;
			stage.transform.localRotation = Quaternion.identity;
			stage.transform.localPosition = new Vector3(0, yPos, zPos);
			LED_Off[i] = stage;

			GameObject stageOn = Instantiate(Prefabs.Instance.StageIndicatorLED_On);
			stageOn.name = string.Format("LED_On_{0}", i);
			stageOn.transform.parent = transform;
			stageOn.transform.localRotation = Quaternion.identity;
			stageOn.transform.localPosition = new Vector3(0, yPos, zPos);
			LED_On[i] = stageOn;

			zPos += spacing;
		}

		SetStage(0);
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// A value of 0 or less lights none, and a value of NumStages or more lights all of them.
	/// </summary>
	public void SetStage(int stageNum)
	{
		for (int i = 0; i < LED_Off.Length; i++)
		{
			if (i < stageNum)
			{
				LED_Off[i].SetActive(false);
				LED_On[i].SetActive(true);
			}
			else
			{
				LED_Off[i].SetActive(true);
				LED_On[i].SetActive(false);
			}
		}
	}

	#endregion
}
