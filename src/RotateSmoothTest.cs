using UnityEngine;

public class RotateSmoothTest : MonoBehaviour {

    public float AmoutPerFrame = 2;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        // The rotation is per frame, not per second, so the speed follows the frame rate.
        transform.localRotation = transform.localRotation * Quaternion.Euler(new Vector3(0, AmoutPerFrame, 0));
	}
}
