/*
 * Each LateUpdate casts a ray from the scene's shadow light through the source's position onto the
 * shadow plane, then moves this object to the hit point. The renderer is shown only when the
 * source is active, the light is active and enabled, and the ray hits.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
	private void LateUpdate ()
	{
		bool isVisible = false;
		if (this.ShadowSource != null && this.ShadowSource.gameObject.activeInHierarchy == true)
		{
			ShadowInfo shadowInfo = SceneManager.Instance.ShadowInfo;
			if (shadowInfo != null && shadowInfo.ShadowLight.gameObject.activeInHierarchy == true && shadowInfo.ShadowLight.enabled == true)
			{
				Ray ray = new Ray(shadowInfo.ShadowLight.transform.position,
				                  this.ShadowSource.position - shadowInfo.ShadowLight.transform.position);
				float distance;
				// Plane.Raycast returns false when the ray is parallel to the plane or points away
				// from it, which leaves the shadow hidden.
				if (shadowInfo.ShadowPlane.Raycast(ray, out distance))
				{
					isVisible = true;
					Vector3 hit = ray.GetPoint(distance);
					this.transform.position = hit;
				}
			}
		}
		this.GetComponent<Renderer>().enabled = isVisible;
	}
	
	public Transform ShadowSource { get; set; }
}
