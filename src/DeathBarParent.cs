/*
 * On Awake, spawns a copy of the shared death bar prefab and attaches it as a child with identity
 * local scale, position and rotation.
 */
using UnityEngine;

public class DeathBarParent : MonoBehaviour
{
	public DeathBar DeathBar { get; protected set; }

	protected virtual void Awake()
	{
		DeathBar = Object.Instantiate(Prefabs.Instance.DeathBarPrefab);
		DeathBar.transform.parent = base.transform;
		DeathBar.transform.localScale = Vector3.one;
		DeathBar.transform.localPosition = Vector3.zero;
		DeathBar.transform.localRotation = Quaternion.identity;
	}
}
