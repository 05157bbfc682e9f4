using UnityEngine;

public class GazeTracker : MonoBehaviour
{
	public GazeControls GazeControls; // Set in editor.
	private Selectable currentSelectable;

	public float RayRadius;

	void Update()
	{
		Ray ray = new Ray(transform.position, transform.forward);
		Debug.DrawRay(ray.origin, ray.direction);
		// Only layer 11 is tested, and only up to 100 units.
		int layerMask = (1 << 11);
		Selectable nextSelectable = null;
		RaycastHit hit;

		// Does the ray intersect any objects at all on the query layer.
		if (Physics.Raycast(ray, out hit, 100f, layerMask) && hit.collider.gameObject.GetComponent<SelectableArea>() != null && hit.collider.gameObject.GetComponent<SelectableArea>().Selectable != null)
		{
			nextSelectable = hit.collider.gameObject.GetComponent<SelectableArea>().Selectable;
		}

		// If the tracker got no selection, clear the current selection.
		if (nextSelectable == null)
		{
			currentSelectable = null;
			GazeControls.Deselect();
			return;
		}

		// If the current selectable did not change, ignore the update.
		if (currentSelectable != null)
		{
			if (nextSelectable == currentSelectable)
			{
				return;
			}
		}

		// If the new selectable does not match the current one, update the current one.
		if (currentSelectable != nextSelectable)
		{
			// Sticky gaze check for selectables with the flag - do a loop check for sticky gaze selectables to confirm sticking with them.
			bool stickyGaze = false;
			// A sticky target stays while any of four rays offset by RayRadius up, down, left and
			// right still hits it.
			if (currentSelectable != null && currentSelectable.StickyGaze)
			{
				// The offsets are along the world X and Y axes, not the tracker's local axes.
				Ray topRay = new Ray(new Vector3(transform.position.x, transform.position.y - RayRadius, transform.position.z), transform.forward);
				Ray leftRay = new Ray(new Vector3(transform.position.x - RayRadius, transform.position.y, transform.position.z), transform.forward);
				Ray rightRay = new Ray(new Vector3(transform.position.x + RayRadius, transform.position.y, transform.position.z), transform.forward);
				Ray botRay = new Ray(new Vector3(transform.position.x, transform.position.y + RayRadius, transform.position.z), transform.forward);
				Ray[] extrasRays = { topRay, leftRay, rightRay, botRay };

				// Check each ray for an intersection.
				foreach (Ray r in extrasRays)
				{
					Debug.DrawRay(r.origin, r.direction);
					RaycastHit extraHit;

					// Does the ray intersect any objects at all on the query layer.
					if (Physics.Raycast(r, out extraHit, 100f, layerMask))
					{
						// Ensure the component exists.
						SelectableArea area = extraHit.collider.gameObject.GetComponent<SelectableArea>();
						if (area != null)
						{
							// Ensure the Selectable object exists.
							Selectable selectable = area.Selectable;
							if (selectable != null)
							{
								// Sticky gaze check.
								if (selectable.StickyGaze && selectable == currentSelectable && currentSelectable != null)
								{
									stickyGaze = true;
									break;
								}
							}
						}
					}
				}
			}

			// If sticky gaze was found, get out.
			if (stickyGaze)
			{
				return;
			}

			// If the new selectable is not a child of root, ignore the update.
			Selectable parent = nextSelectable;
			bool newIsChildOfRoot = false;
			// Walks the parents until null or a node that is its own parent, so only selectables
			// under the current root are selected.
			do
			{
				// Search up the hierarchy. If a parent of the new selectable is root, keep it.
				if (parent == KTInputManager.Instance.RootSelectable)
				{
					newIsChildOfRoot = true;
				}
				parent = parent.Parent;
			}
			while (parent != null && parent != parent.Parent);
			if (parent != null && parent == KTInputManager.Instance.RootSelectable)
			{
				newIsChildOfRoot = true;
			}

			if (newIsChildOfRoot)
			{
				currentSelectable = nextSelectable;
				GazeControls.Select(currentSelectable);
			}
		}
	}

	public void ClearSelection()
	{
		GazeControls.Deselect();
		currentSelectable = null;
	}
}
