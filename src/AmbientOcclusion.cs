using UnityEngine;
using Assets.Scripts.Input;

[RequireComponent(typeof(VertexColor))]
public class AmbientOcclusion : MonoBehaviour
{
	protected Transform ambientOcclusionSource = null;
	protected FloatingHoldable floatingHoldable = null;
	protected VertexColor vertexColour;
	protected Quaternion startingRotation;
	public float MaxIntensity = 1.0f;

	/// <summary>
	/// The initial rotation is stored so later rotations are taken relative to the prefab's own
	/// orientation.
	/// </summary>
	protected void Awake()
	{
		vertexColour = GetComponent<VertexColor> ();
		startingRotation = transform.rotation;
	}

	public void SetAmbientOcclusionSource(Transform source)
	{
		ambientOcclusionSource = source;
		floatingHoldable = source.GetComponentInParent<FloatingHoldable>();
	}

	void LateUpdate()
	{
		bool render = false;

		// The shadow is hidden when there is no source, when the source is inactive, in
		// motion-control mode, or when the scene has no shadow info.
		if( ambientOcclusionSource != null &&
			ambientOcclusionSource.gameObject.activeInHierarchy == true &&
			KTInputManager.Instance.IsMotionControlMode() == false &&
			SceneManager.Instance != null ) {
			ShadowInfo shadowInfo = SceneManager.Instance.ShadowInfo;
			if( shadowInfo != null ) {
				Vector3 position = ambientOcclusionSource.transform.position;

				// HACK: We don't have any geometry on the bottom face of a Holdable, we're simulating the dimensions.
				if( floatingHoldable != null && floatingHoldable.ActiveFace == FaceEnum.Rear ) {
					// When the rear face is down, the point is mirrored through the pivot along
					// local up by twice the scaled local height.
					position = ambientOcclusionSource.transform.position + (-ambientOcclusionSource.TransformDirection(Vector3.up) * ambientOcclusionSource.transform.localPosition.y * 2.0f * ambientOcclusionSource.transform.lossyScale.y);
				}	
				// A source below the plane counts as touching it, so it gets full intensity.
				float dist = Mathf.Clamp( position.y - shadowInfo.PlaneCenter.y, 0.0f, float.MaxValue );
				// Intensity falls off exponentially; with AOFalloff 10 and a height of 0.1,
				// exp(-1) gives about 0.37 of MaxIntensity.
				float intensity = Mathf.Exp( -shadowInfo.AOFalloff * dist );
				intensity*= MaxIntensity;
				// Anything below one 8-bit alpha step would not show, so the renderer is skipped.
				if( intensity > 1.0f / 255.0f ) {

					render = true;

					// Fix the angle of the mesh to the same as the plane (preventing crazy-ass shape from showing up)
					Quaternion quat = ambientOcclusionSource.transform.rotation;
					Quaternion inverted = quat * startingRotation;

					Vector3 forward = inverted * Vector3.up;
					// Flattening the direction keeps the shadow lying on the plane and only lets
					// it turn about the vertical axis.
					forward.y = 0.0f;

					Quaternion rotation = Quaternion.LookRotation ( Vector3.down, forward );

					transform.rotation = rotation;

					vertexColour.VertColor = new Color( 1.0f, 1.0f, 1.0f, Mathf.Clamp( intensity, 0.0f, 1.0f  ));

					// Resize to different surfaces (well, those which are scaled on the X/Z axis)
					transform.localScale = ambientOcclusionSource.transform.lossyScale;

					// Reposition at the base of the source
					Vector3 pos = position;
					pos.y = shadowInfo.PlaneCenter.y;
					this.transform.position = pos;

				}
			}
		}

		// The renderer is set every frame, so any frame that fails a check hides the shadow.
		GetComponent<Renderer>().enabled = render;
	}
}
