/*
 * Finds, around the object's current position, a holdable or a selectable within Radius by running
 * a fresh sphere overlap against the FloatingHoldable collider layer on every call. Each hit
 * collider is mapped through its SelectableArea to the owning Selectable. Holdables and plain
 * selectables are told apart by whether that Selectable carries a FloatingHoldable. Results are
 * deduplicated into reusable lists, and only the first entry is returned, in the order the physics
 * query reports hits rather than by distance. HasInteraction and HasHoldable just run these
 * queries and test for null.
 */
using System.Collections.Generic;
using UnityEngine;

public class OverlapSphereZone : MonoBehaviour {
  public float Radius;

  /// <summary>
  /// Shared hit buffer for both queries; OverlapSphereNonAlloc fills at most these 100 slots, so
  /// further overlaps in a crowded zone are not seen.
  /// </summary>
  protected Collider[] hitColliders = new Collider[100];
  protected List<FloatingHoldable> currentOverlappingFloatingHoldables = new List<FloatingHoldable>();
  protected List<Selectable> currentOverlappingSelectables = new List<Selectable>();

  public GameObject GetFloatingHoldableGO() {
    GameObject returnedGameObject = null;

    currentOverlappingFloatingHoldables.Clear();

    int mask = (1 << (int) Layers.ColliderLayers.FloatingHoldable);

    int numberOfOverlap = Physics.OverlapSphereNonAlloc(transform.position, Radius, hitColliders, mask);

    for (int i = 0; i < numberOfOverlap; i++) {
      SelectableArea selectableArea = hitColliders[i].gameObject.GetComponent<SelectableArea>();

      if (selectableArea != null && selectableArea.Selectable != null) {
        FloatingHoldable floatingHoldable = selectableArea.Selectable.GetComponent<FloatingHoldable>();

        // Holdables flagged IgnoreMotionControls are skipped, and Contains keeps one entry per
        // holdable even when several of its colliders overlap.
        if (floatingHoldable != null && !floatingHoldable.IgnoreMotionControls && !currentOverlappingFloatingHoldables.Contains(floatingHoldable)) {
          currentOverlappingFloatingHoldables.Add(floatingHoldable);
        }
      }
    }

    if (currentOverlappingFloatingHoldables.Count > 0) {
      returnedGameObject = currentOverlappingFloatingHoldables[0].gameObject;
    }

    return returnedGameObject;
  }

  /// <summary>
  /// Returns the first overlapping Selectable that is not a holdable and whose area is both marked
  /// active and enabled, or null.
  /// </summary>
  public Selectable GetSelectable() {
    Selectable firstSelectable = null;

    currentOverlappingSelectables.Clear();

    int mask = (1 << (int) Layers.ColliderLayers.FloatingHoldable);

    int numberOfOverlap = Physics.OverlapSphereNonAlloc(transform.position, Radius, hitColliders, mask);

    for (int i = 0; i < numberOfOverlap; i++) {
      SelectableArea selectableArea = hitColliders[i].gameObject.GetComponent<SelectableArea>();

      // Must also check whether the selectable area is active since deactivate area does not set collider to be disable
      if (selectableArea != null && selectableArea.IsActive && selectableArea.isActiveAndEnabled && selectableArea.Selectable != null && selectableArea.Selectable.GetComponent<FloatingHoldable>() == null) {
        if (!currentOverlappingSelectables.Contains(selectableArea.Selectable)) {
          currentOverlappingSelectables.Add(selectableArea.Selectable);
        }
      }
    }

    if (currentOverlappingSelectables.Count > 0) {
      firstSelectable = currentOverlappingSelectables[0];
    }

    return firstSelectable;
  }

  public bool HasInteraction() {
    return GetSelectable() != null;
  }

  public bool HasHoldable() {
    return GetFloatingHoldableGO() != null;
  }

  void OnDrawGizmosSelected() {
    Color originalGizmoColor = Gizmos.color;
    Gizmos.color = Color.green;

    Gizmos.DrawWireSphere(transform.position, Radius);

    Gizmos.color = originalGizmoColor;
  }
}
