/*
 * Bakes a GameObject's local scale into its mesh vertices and box colliders, then resets the scale
 * to one without moving or resizing its children. It runs in Awake or from the context menu. It
 * can recurse so that scale pushed down into the children is baked there too.
 */
using Assets.Scripts.AutomatedTesting;
using UnityEngine;
using log4net;

public class BakeScale : MonoBehaviour
{
	protected static ILog logger = LogManager.GetLogger(typeof(BakeScale));

	public bool IncludeChildren = false;

	void Awake()
	{
		Bake(this.gameObject, IncludeChildren);
	}

	static public void Bake(GameObject go, bool includeChildren)
	{
		MeshFilter meshFilter = go.GetComponent<MeshFilter>();
		if(meshFilter != null)
		{
			// Reading MeshFilter.mesh gives this object its own mesh instance, so edits do not
			// touch the shared asset. The instance is registered with InstanceDestroyer.
			Mesh mesh = meshFilter.mesh;
			if (mesh != null)
			{
				Vector3[] vertices = mesh.vertices;
				Vector3[] newVertices = new Vector3[vertices.Length];
				Vector3 scale = go.transform.localScale;
				for (var i = 0; i < newVertices.Length; i++)
				{
					Vector3 v = vertices[i];
					// For example, vertex (1,2,3) with scale (2,2,2) becomes (2,4,6).
					newVertices[i] = new Vector3(v.x * scale.x, v.y * scale.y, v.z * scale.z);
				}
				mesh.vertices = newVertices;

				InstanceDestroyer.AddObjectToDestroy(go, mesh);
			}
		}

		BoxCollider[] bcs = go.GetComponents<BoxCollider>();
		foreach(var bc in bcs)
		{
			var scale = go.transform.localScale;
			// A non-uniform scale only logs an error. The size and center are still multiplied per
			// axis.
			if(!Mathf.Approximately(scale.x, scale.y) || !Mathf.Approximately(scale.y, scale.z))
			{
				logger.ErrorFormat("Trying to apply a non-uniform scale of ({1}, {2}, {3}) on {0}, but it has a BoxCollider. This BoxCollider will not be scaled correctly!", go.name, scale.x, scale.y, scale.z);
			}
			bc.size = new Vector3(bc.size.x * scale.x, bc.size.y * scale.y, bc.size.z * scale.z);
			bc.center = new Vector3(bc.center.x * scale.x, bc.center.y * scale.y, bc.center.z * scale.z);
		}

		// Mesh, capsule and sphere colliders are reported only and are left unchanged.
		MeshCollider mc = go.GetComponent<MeshCollider>();
		if (mc != null)
		{
			logger.ErrorFormat("Trying to bake scale on {0}, but it has a MeshCollider. This MeshCollider will not be scaled!", go.name);
		}

		CapsuleCollider cc = go.GetComponent<CapsuleCollider>();
		if (cc != null)
		{
			logger.ErrorFormat("Trying to bake scale on {0}, but it has a CapsuleCollider. This CapsuleCollider will not be scaled!", go.name);
		}

		SphereCollider sc = go.GetComponent<SphereCollider>();
		if (sc != null)
		{
			logger.ErrorFormat("Trying to bake scale on {0}, but it has a SphereCollider. This SphereCollider will not be scaled!", go.name);
		}

		// Temporarily unparent the children
		Transform[] children = new Transform[go.transform.childCount];
		for(int i = 0; i < children.Length; i++)
		{
			children[i] = go.transform.GetChild(i);
		}

		// Detaching keeps each child's world transform, so resetting the parent's scale does not
		// resize them. After reattaching, a child with local scale 1 under a parent scale of 2
		// ends up with local scale 2.
		for(int i = 0; i < children.Length; i++)
		{
			children[i].parent = null;
		}

		go.transform.localScale = new Vector3(1f, 1f, 1f);

		// Re-parent the children
		for(int i = 0; i < children.Length; i++)
		{
			children[i].parent = go.transform;
		}

		// The children now carry the old scale, so recursing bakes it down a further level.
		if(includeChildren)
		{
			for(int i=0; i<go.transform.childCount; i++)
			{
				Bake(go.transform.GetChild(i).gameObject, true);
			}
		}
	}

	[ContextMenu("Perform Bake")]
	public void TestBake()
	{
		Bake(this.gameObject, IncludeChildren);
	}
}
