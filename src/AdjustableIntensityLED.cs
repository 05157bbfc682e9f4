/*
 * Drives an LED's glow by tweening one intensity value, which sets the material's _Blend float and
 * scales a glow object, either to a fixed level or in an endless on/off blink run as a coroutine.
 */
using System.Collections;
using UnityEngine;

public class AdjustableIntensityLED : MonoBehaviour
{
    public MeshRenderer LEDRenderer;
    public GameObject LightGlow;

    protected float currentIntensity;

    protected void Awake()
    {
        // Reading material gives this renderer its own material instance, which is registered with
        // InstanceDestroyer together with the LED object.
        InstanceDestroyer.AddObjectToDestroy(LEDRenderer.gameObject, LEDRenderer.GetComponent<Renderer>().material);
    }

    /// <summary>
    /// hold stops a running blink first; the tween always starts from the last applied intensity.
    /// </summary>
    public void SetIntensity(float targetIntensity, float time, bool hold)
    {
        if (hold)
        {
            StopAllCoroutines();
        }
        LeanTween.value(gameObject, UpdateMaterialIntensity, currentIntensity, targetIntensity, time);
    }

    protected void UpdateMaterialIntensity(float intensity)
    {
        currentIntensity = intensity;
        LEDRenderer.material.SetFloat("_Blend", intensity);
        // Lerp clamps its input, so intensity 0.5 gives scale 0.5 but 1.5 gives scale 1.
        float scale = Mathf.Lerp(0f, 1f, currentIntensity);
        LightGlow.transform.localScale = new Vector3(scale, scale, scale);
    }

    public void Blink(float blinkDuration, float maxIntensity)
    {
        StopAllCoroutines();
        StartCoroutine(BlinkCoroutine(blinkDuration, maxIntensity));
    }

    protected IEnumerator BlinkCoroutine(float blinkDuration, float maxIntensity)
    {
        while (true)
        {
            // hold is false so the loop does not stop itself; one on/off cycle lasts twice
            // blinkDuration.
            SetIntensity(maxIntensity, blinkDuration / 2, false);
            yield return new WaitForSeconds(blinkDuration);
            SetIntensity(0.0f, blinkDuration / 2, false);
            yield return new WaitForSeconds(blinkDuration);
        }
    }
}
