using UnityEngine;


public class CrosshairOccluder : MonoBehaviour {

    public bool HideCrosshair;

    private void Awake()
    {
        Collider col = GetComponent<Collider>();
        // With no collider nothing is changed and the raycast cannot find this object.
        if(col != null)
        {
            // Make sure the collider is a trigger, so we can look through 
            // non-collider parts of the object
           col.isTrigger = true;
        }

    }
}
