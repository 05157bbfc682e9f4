/*
 * Defines the plane shadows are projected onto, centred on this object's position, together with
 * the light that casts them. The half-sizes shape the editor gizmo and the three points defining
 * the plane.
 */
using UnityEngine;

public class ShadowInfo : MonoBehaviour
{
	public Plane ShadowPlane
	{
		get
		{
			Vector3 right = this.PlaneCenter;
			right.x += this.PlaneXHalfSize;
			Vector3 left = this.PlaneCenter;
			left.x -= this.PlaneXHalfSize;
			Vector3 up = this.PlaneCenter;
			up.z += PlaneZHalfSize;
			// All three points share the object's y, so the plane is horizontal at that height and
			// unbounded. A zero PlaneXHalfSize makes two of the points coincide.
			return new Plane(right, left, up);
		}
	}
	
	public Vector3 PlaneCenter
	{
		get
		{
			return this.transform.position;
		}
	}

	protected void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireCube(this.PlaneCenter, new Vector3(this.PlaneXHalfSize*2f, 0f, this.PlaneZHalfSize*2f));
	}
	
	public Light ShadowLight;
	
	public float PlaneXHalfSize;
	public float PlaneZHalfSize;
	public float AOFalloff;
}
