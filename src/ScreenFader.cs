/*
 * After each render, works out the camera's frustum corners three units out, moves them into world
 * space and passes them to ScreenFaderUtil so it can draw any active fade.
 */
using log4net;
using UnityEngine;

public class ScreenFader : MonoBehaviour
{
	private void Awake()
	{
		this.cam = base.GetComponent<Camera>();
	}

	private void OnPostRender()
	{
		Rect pixelRect = new Rect(0f, 0f, 1f, 1f);
		if (this.cam.orthographic)
		{
			pixelRect = new Rect(-500f, -500f, 1000f, 1000f);
		}
		this.cam.CalculateFrustumCorners(pixelRect, 3f, Camera.MonoOrStereoscopicEye.Mono, this.frustumCorners);
		for (int i = 0; i < this.frustumCorners.Length; i++)
		{
			this.frustumCorners[i] = base.transform.TransformVector(this.frustumCorners[i]) + base.transform.position;
		}
		ScreenFaderUtil.OnCustomPostRender(this.frustumCorners);
	}

	protected Camera cam;

	protected Vector3[] frustumCorners = new Vector3[4];
}
