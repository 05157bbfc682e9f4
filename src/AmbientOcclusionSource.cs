/*
 * Creates a shadow object from AmbientOcclusionPrefab at Start and gives its AmbientOcclusion
 * child this transform to follow. The shadow is destroyed when this object is destroyed.
 */
using UnityEngine;

public class AmbientOcclusionSource : MonoBehaviour
{
	public GameObject AmbientOcclusionPrefab;

	protected GameObject occlusionParent = null;

	protected void Start()
	{
		occlusionParent = GameObject.Instantiate( AmbientOcclusionPrefab, Vector3.zero, Quaternion.identity );
		AmbientOcclusion ambientOcclusion = occlusionParent.GetComponentInChildren<AmbientOcclusion>();
		ambientOcclusion.SetAmbientOcclusionSource( this.transform );
	}

	protected void OnDestroy()
	{
		if( occlusionParent != null )
		{
			GameObject.Destroy( occlusionParent );
			occlusionParent = null;
		}
	}
}
