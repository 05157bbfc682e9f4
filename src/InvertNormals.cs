using UnityEngine;

/// <summary>
/// Inverts the normals on a mesh
/// </summary>
public class InvertNormals : MonoBehaviour
{
	void Awake()
	{
		MeshFilter filter = GetComponent<MeshFilter>();

		if(filter != null)
		{
			// Reading mesh gives this renderer its own mesh instance, so the shared asset is left
			// unchanged.
			Mesh mesh = filter.mesh;

			//Invert normals
			Vector3[] normals = mesh.normals;
			for (int i = 0; i < normals.Length; i++)
			{
				normals[i] = -normals[i];
			}
			mesh.normals = normals;

			//Invert triangles
			for (int i = 0; i < mesh.subMeshCount; i++)
			{
				int[] triangles = mesh.GetTriangles(i);
				// Swapping two indices per triangle reverses the winding. Together with the
				// flipped normals, this makes the inside faces visible.
				for (int j = 0; j < triangles.Length; j += 3)
				{
					int temp = triangles[j];
					triangles[j] = triangles[j + 1];
					triangles[j + 1] = temp;
				}
				mesh.SetTriangles(triangles, i);
			}

			// sort this mesh to be destroyed when the object is destroyed, since our ComponentPools use instance's instead of needed objects.
			InstanceDestroyer.AddObjectToDestroy(gameObject, mesh);; 
		}
	}
}
