using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Applies VertColor to every vertex of this object's mesh and reapplies it in LateUpdate whenever
/// any channel changes.
/// </summary>
public class VertexColor : MonoBehaviour {
    protected MeshFilter meshFilter;
    protected Mesh meshToDestroy;

    /// <summary>
    /// Vertex color.  Set this in the editor to whatever color you want, or proceduraly from your own scripts.
    /// 
    /// If you change this after the mesh has been rendered be sure to call ApplyColor().
    /// </summary>
    public Color VertColor = Color.white;

    /// <summary>
    /// The last color - used to detect changes with LateUpdate()
    /// </summary>
    protected Color lastColor = Color.white;

    // Awake is overridden due to an issue with the Material Editor reading VertColor before this script has
    // initialized it, and then overwriting it.

    [FormerlySerializedAs("VertColor")]
    [HideInInspector]
    public Color32 vertColor32 = Color.white;

    public virtual void Awake() {
        meshFilter = GetComponent<MeshFilter>();

        // vertColor32 carries data once serialized under the name "VertColor". It is copied over
        // only when it holds a non-white value and VertColor is still white, so an edited
        // VertColor wins.
        if (vertColor32 != Color.white && VertColor == Color.white) {
            VertColor = vertColor32;
        }
        ApplyColor();
    }

    /// <summary>
    /// Called every frame.  Detect color change and apply to vertices.
    /// </summary>
    protected void LateUpdate() {
        if (VertColor.a != lastColor.a
            || VertColor.r != lastColor.r
            || VertColor.g != lastColor.g
            || VertColor.b != lastColor.b
            ) {
            ApplyColor();
        }
    }

    /// <summary>
    /// Apply color to mesh vertices
    /// </summary>
    public void ApplyColor() {
        if (meshFilter == null) {
            meshFilter = GetComponent<MeshFilter>();
        }

        // Reading meshFilter.mesh gives this component its own mesh instance. That instance is
        // tracked so it gets destroyed when replaced or in OnDestroy.
        Mesh mesh = meshFilter.mesh;

        // The mesh is destroyed only when it is a different instance, so the mesh just fetched is
        // never destroyed.
        if (meshToDestroy != null && meshToDestroy != mesh)
            Object.Destroy(meshToDestroy);
        meshToDestroy = mesh;


        // colors32 needs one entry per vertex. A mesh with no vertices gets an empty array.
        int vert_count = mesh.vertices.Length;
        Color32[] colors = new Color32[vert_count];
        for (int i = 0; i < vert_count; i++)
            colors[i] = VertColor;

        mesh.colors32 = colors;

        meshFilter.mesh = mesh;
        lastColor = VertColor;
    }

    protected void OnDestroy() {
        if (meshToDestroy != null) {
            Destroy(meshToDestroy);
        }
    }
}
