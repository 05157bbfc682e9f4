/*
 * Positions a world-space crosshair along the gaze tracker's ray at the depth of whatever it hits,
 * faces it along the camera's forward, and scales it by distance from the camera. Each LateUpdate
 * raycasts, updates the tracked hit distance and the show flag, then picks a render mode.
 * SwitchRenderMode acts only on a change of mode: it either tweens the shared material's alpha to
 * zero through UpdateFadeColor or shows the hit material.
 */
using UnityEngine;

public class Crosshair : MonoBehaviour
{
    public enum CrosshairModeEnum : int
    {
        FadeOut     = 0,
        Hit,
    };

    public GazeTracker GazeTracker = null;
    public Material HitMaterial = null;

    public float offsetFromObjects = 0.1f;
    public float MinScale = 0.01f;
    public float MaxScale = 0.5f;
    public float FadeOutTime = 0.5f;

    protected Transform thisTransform;
    protected float lastHitDistance;
    protected float currentDistance;
    protected CrosshairModeEnum currentRenderMode;
    protected bool showCrosshair;

    // Interpolate the crosshair distance if we move it too far away at once, like switching
    // from a centre interactable to an edge interactable
    protected float MaxDistanceToLerpCrosshair = 0.2f;
    protected float CrosshairLerpSpeed = 10f;

    void Awake()
    {
        thisTransform = transform;
        currentRenderMode = CrosshairModeEnum.FadeOut;
        // Starts fully transparent in FadeOut mode, so nothing is drawn until the first hit.
        UpdateFadeColor(new Color(1.0f, 1.0f, 1.0f, 0.0f));
        // Default depth used until the ray first hits something.
        lastHitDistance = 0.5f;
    }

    protected virtual void LateUpdate()
    {
        // Ray starts from the target point, and goes in the direction
        Vector3 cameraPos = Assets.Scripts.Platform.AbstractPlatformUtil.Instance.PlayerController.GetMainCamera().transform.position;
        var cameraForward = Assets.Scripts.Platform.AbstractPlatformUtil.Instance.PlayerController.GetMainCamera().transform.forward;
        Ray ray = new Ray(GazeTracker.transform.position, GazeTracker.transform.forward);
        Debug.DrawRay(ray.origin, ray.direction, Color.red, 0.3f);

		// Only colliders on layer 11 are considered, up to 100 units away.
		int layerMask = (1 << 11);

        RaycastHit hitInfo;
        bool didHit = Physics.Raycast(ray, out hitInfo, 100f, layerMask);

        // On a miss, lastHitDistance keeps its previous value, so the crosshair stays at the last
        // depth it reached while fading out.
        if (didHit)
        {
            lastHitDistance = hitInfo.distance;

            // A jump larger than MaxDistanceToLerpCrosshair snaps at once; smaller changes are
            // eased by the Lerp below. From 0.5 to a hit at 1.0 the gap is 0.5 > 0.2, so it snaps;
            // from 0.5 to 0.6 it eases.
            if (Mathf.Abs(lastHitDistance - currentDistance) > MaxDistanceToLerpCrosshair )
            {
                currentDistance = lastHitDistance;
            }

            CrosshairOccluder occluder = hitInfo.collider.GetComponent<CrosshairOccluder>();
            // An occluder hides the crosshair only outside ThreeDOF control.
            if (occluder != null && occluder.HideCrosshair && KTInputManager.Instance.CurrentControlType != Assets.Scripts.Input.ControlType.ThreeDOF)
            {
                this.showCrosshair = false;
            }
            else
            {
                this.showCrosshair = true;
            }
        }

        currentDistance = Mathf.Lerp(currentDistance, lastHitDistance, Time.deltaTime * CrosshairLerpSpeed);
        // Pulled back toward the camera by offsetFromObjects so it sits in front of the hit
        // surface rather than inside it.
        this.thisTransform.position = ray.origin + ray.direction * currentDistance + -cameraForward * offsetFromObjects;
        this.thisTransform.forward = cameraForward;

        var distanceToLookAt = (cameraPos - this.thisTransform.position).magnitude;

        // Grows linearly with distance and reaches MaxScale at 10 units. At 5 units, t is 0.5, so
        // with the defaults the scale is 0.01 + 0.5 × 0.49 = 0.255.
        var scale = Mathf.Clamp(Mathf.Lerp(MinScale, MaxScale, (distanceToLookAt/10f)), MinScale, MaxScale);
        transform.localScale = new Vector3(scale, scale, scale);

        if (didHit && this.showCrosshair)
        {
            SwitchRenderMode(CrosshairModeEnum.Hit);
        }
        else
        {
            SwitchRenderMode(CrosshairModeEnum.FadeOut);
        }
    }

    public void SwitchRenderMode(CrosshairModeEnum newRenderMode)
    {
        // Repeated calls with the current mode do nothing, so calling this every frame does not
        // restart the tween.
        if (this.currentRenderMode != newRenderMode)
        {
            this.currentRenderMode = newRenderMode;

            // Stops any fade still running so it cannot overwrite the colour set below.
            LeanTween.cancel(this.gameObject);

            switch (newRenderMode)
            {
                case CrosshairModeEnum.FadeOut:
                    // Fades from opaque white to transparent over FadeOutTime. The renderer is not
                    // disabled here; it only becomes invisible.
                    LeanTween.value(this.gameObject, UpdateFadeColor, Color.white, new Color(1.0f, 1.0f, 1.0f, 0.0f), FadeOutTime);
                    break;
                case CrosshairModeEnum.Hit:
                    // sharedMaterial changes the material asset itself, so the colour change shows
                    // on every renderer using it.
                    GetComponent<Renderer>().enabled = this.showCrosshair;
                    GetComponent<Renderer>().sharedMaterial = HitMaterial;
                    GetComponent<Renderer>().sharedMaterial.color = Color.white;
                    break;
            }
        }
    }

    /// <summary>
    /// Callback for each LeanTween step, also used by Awake to set the starting colour.
    /// </summary>
    protected void UpdateFadeColor(Color color)
    {
        GetComponent<Renderer>().sharedMaterial.color = color;
    }
}
