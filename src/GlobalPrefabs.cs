/*
 * Global holder for the Highlight prefab. It survives scene loads, and the latest instance to wake
 * becomes Instance.
 */
using UnityEngine;

public class GlobalPrefabs : MonoBehaviour {
	public static GlobalPrefabs Instance {
		get;
		protected set;
	}

	public GameObject Highlight;

	private void Awake()
	{
		Instance = this;
		DontDestroyOnLoad (this.gameObject);
	}

}
