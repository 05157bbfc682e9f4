/*
 * Spawns the status light prefab in Awake and places it at this transform's origin with unit scale
 * and no rotation; an override of Awake must call this one, or no light is created.
 */
using UnityEngine;
using Assets.Scripts.Records;
using Newtonsoft.Json;

public class StatusLightParent : MonoBehaviour
{
	public StatusLight StatusLight { get; protected set; }

	#region Unity Lifecycle

	protected virtual void Awake()
	{
		StatusLight = (StatusLight)Instantiate(Prefabs.Instance.StatusLightPrefab);
		StatusLight.transform.parent = transform;
		StatusLight.transform.localScale = Vector3.one;
		StatusLight.transform.localPosition = Vector3.zero;
		StatusLight.transform.localRotation = Quaternion.identity;
	}

	#endregion
}
