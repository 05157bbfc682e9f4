/*
 * Base class for control schemes: selection, mode and interaction hooks default to doing nothing,
 * MenuActionPressed reports false, and each subclass must answer the rotation-reset, holdable-push
 * and highlight queries.
 */
using UnityEngine;

public abstract class AbstractControls : MonoBehaviour {

	public enum ControlsMode {
		Normal,
		Menu,
	}

	public virtual void ClearSelection() {
	}

	public virtual void SetControlsMode(ControlsMode mode) {
	}

	public virtual void DisableInteraction() {
	}

	public virtual void EnableInteraction() {
	}

	public virtual bool MenuActionPressed() {
		return false;
	}

	public abstract void ResetRotation();

	public abstract bool ShouldPushFloatingHoldablesBackFromCamera();

	public abstract bool HighlightOnInteraction();
}
