/*
 * Instantiates the controls poster prefab once on Awake as a child, aligned to this object's
 * position, rotation and scale.
 */
using UnityEngine;

public class ControlsPosterParent : MonoBehaviour
{
	public GameObject ControlsPosterPrefab;

	void Awake()
	{
		GameObject go = Instantiate(ControlsPosterPrefab);
		go.transform.parent = transform;
		// Setting parent keeps the world pose, so the local scale, rotation and position are reset
		// afterwards to match this object.
		go.transform.localScale = Vector3.one;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localPosition = Vector3.zero;
	}
}
