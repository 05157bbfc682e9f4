/*
 * Creates the interactive manual from its prefab on Awake and parents it under this object.
 */
using UnityEngine;
using Events;

public class InGameManual : MonoBehaviour {
	
	public GameObject InteractiveManualPrefab;
	public InteractiveManual InteractiveManual;

	protected void Awake() {
		this.InteractiveManual = Instantiate(InteractiveManualPrefab).GetComponent<InteractiveManual>();
		this.InteractiveManual.transform.parent = this.transform;
	}
}
