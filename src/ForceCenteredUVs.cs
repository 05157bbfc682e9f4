/*
 * Sets every UV of this object's mesh to the texture centre (0.5, 0.5) on Awake, so every vertex
 * samples the same texture point, and offers a context-menu action that logs the current UVs.
 */
using UnityEngine;

public class ForceCenteredUVs : MonoBehaviour {

    public ForceCenteredUVs() { }

	void Awake () {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
	    if (meshFilter != null)
        {
            // Reading mesh gives this filter its own mesh instance, which is registered with
            // InstanceDestroyer together with the object.
            Mesh mesh = meshFilter.mesh;
            if (mesh != null)
            {
                Vector2[] uvs = mesh.uv;
                for (int i = 0; i < uvs.Length; i++)
                {
                    uvs[i] = new Vector2(0.5f, 0.5f);
                }
                // The uv array is a copy, so the changes take effect only once it is assigned
                // back.
                mesh.uv = uvs;
                InstanceDestroyer.AddObjectToDestroy(gameObject, mesh);
            }
        }
	}

    [ContextMenu("Print Existing UVS")]
    public void PrintExistingUVS()
    {
        Debug.Log("Printing existing UVs...");
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            Mesh mesh = meshFilter.mesh;
            if (mesh != null)
            {
                foreach (var uv in mesh.uv)
                {
                    Debug.Log(uv);
                }
            }
        }
    }
}
