/*
 * Swaps the intact model for the exploded one and plays a 3D pop sound; Intact reports whether
 * Explode has run.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Capacitor : MonoBehaviour
{
	public GameObject IntactCapacitor;
	public GameObject ExplodedCapacitor;

	private bool isIntact = true;

	public bool Intact()
	{
		return isIntact;
	}


	[ContextMenu("Explode")]
	public void Explode()
	{
		isIntact = false;
		IntactCapacitor.gameObject.SetActive(false);
		ExplodedCapacitor.gameObject.SetActive(true);
		MasterAudio.PlaySound3DAtTransformAndForget("capacitorpop", transform);
	}
}
