/*
 * On Start, spawns one shadow from the prefab and points it at this transform.
 */
using UnityEngine;

public class ShadowSource : MonoBehaviour
{
	public Shadow ShadowPrefab;
	
	protected void Start ()
	{
		Shadow shadow = Shadow.Instantiate(this.ShadowPrefab);
		shadow.ShadowSource = this.transform;
	}
}
