using UnityEngine;

public class CameraGlance {

    protected static readonly float snapThreshold = 0.0001f;

    /// <summary>
    /// Eases an axis value toward newValue, both kept in -1..1, at a frame-rate independent rate.
    /// </summary>
    public static float CalculateAxis(float oldValue, float newValue, float baseRotateSpeed)
    {
        // Magnitudes greater than 1f construe a faster rotation, so we'll clamp
        newValue = Mathf.Clamp(newValue, -1f, 1f);

        // Create an interpolation from our old value that can be modified by speed
        float updatedValue = Mathf.Lerp(oldValue, newValue, baseRotateSpeed * Time.deltaTime);

        // Adjust the speed multipled values we may have expanded above
        updatedValue = Mathf.Clamp(updatedValue, -1, 1);

        // Snap to the actual value if we're really close at this point
        if (Mathf.Abs(newValue - updatedValue) < snapThreshold)
        {
            updatedValue = newValue;
        }

        return updatedValue;
    }
}
