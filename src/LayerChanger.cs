using UnityEngine;

/// <summary>
/// For changing the layer of a game object on start
/// </summary>
public class LayerChanger : MonoBehaviour {
	/// <summary>
	/// The layer to change to
	/// </summary>
	public int Layer;
	/// <summary>
	/// Whether to modify all of the child layers to the same layer or just the parent
	/// </summary>
	public bool ModifyChildren;

	// Start is called before the first frame update
	private void Start () {
		ChangeLayer(gameObject);
	}

	/// <summary>
	/// Does the work of changing the layer
	/// </summary>
	/// <param name="go">The game object to change</param>
	protected void ChangeLayer(GameObject go)
	{
		go.layer = Layer;

		// Recurses into the whole hierarchy, not just direct children.
		if(ModifyChildren)
		{
			for(int i = 0; i < go.transform.childCount; i++)
			{
				GameObject childGo = go.transform.GetChild(i).gameObject;
				ChangeLayer(childGo);
			}
		}
	}
}
