using Assets.Scripts.Platform;
using UnityEngine;

public class TestFpsObjects : MonoBehaviour {


	// Use this for initialization
	void Start () {
	    DontDestroyOnLoad(gameObject);
        // Parents to the player's camera rig, 0.75 below its origin; needs the platform util ready
        // by Start.
        transform.parent = AbstractPlatformUtil.Instance.PlayerController.CameraRig.transform;
        transform.localPosition = new Vector3(0, -.75f, 0);
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
