/*
 * Switches the colliders through which a Selectable can be hit on and off as a group, with
 * IsActive tracking the current state.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class SelectableArea : MonoBehaviour {
  public Selectable Selectable;

  public List<Collider> Colliders = new List<Collider>();

  public bool IsActive { get; protected set; }

  public void Awake() {
    if (GetComponent<Collider>() != null) {
      // Gathers every collider already on this GameObject; colliders added later must be appended
      // to Colliders by hand.
      Colliders.AddRange(GetComponents<Collider>());
    }

    IsActive = false;
  }

  public void ActivateSelectableArea() {
    IsActive = true;

    foreach (Collider collider in Colliders) {
      collider.enabled = true;

      // A collider on another object whose own area is in the opposite state gets switched too.
      // Colliders on this object find this area already updated, so the recursion stops there.
      if (collider.GetComponent<SelectableArea>() != null && !collider.GetComponent<SelectableArea>().IsActive) {
        collider.GetComponent<SelectableArea>().ActivateSelectableArea();
      }
    }
  }

  public void DeactivateSelectableArea() {
    IsActive = false;

    foreach (Collider collider in Colliders) {
      collider.enabled = false;

      if (collider.GetComponent<SelectableArea>() != null && collider.GetComponent<SelectableArea>().IsActive) {
        collider.GetComponent<SelectableArea>().DeactivateSelectableArea();
      }
    }
  }
}
