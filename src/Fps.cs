/*
 * Shows in this object's TextMesh how many frames ran during each second of real time since Start.
 */
using UnityEngine;

public class Fps : MonoBehaviour
{
    private int frameCount;
    private float startTime;
    private int secondsPassed;

    private void Start() {
        startTime = Time.realtimeSinceStartup;
    }

    private void Update() {
        frameCount++;
        float currentTime = Time.realtimeSinceStartup;
        // Fires once per whole second: with startTime 0 the first display comes after 1.0 seconds
        // elapsed, the next after 2.0.
        if ( (currentTime - startTime - secondsPassed) > 1 )
        {
            GetComponent<TextMesh>().text = frameCount.ToString();
            secondsPassed++;
            frameCount = 0;
        }
    }
}
