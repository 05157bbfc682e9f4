/*
 * Opens the manual's cover and types its title when the object is interacted with, and closes the
 * cover and cancels typing when it is let go. The continue button toggles the in-game manual
 * through the setup state.
 */
using UnityEngine;

public class ManualHoldable : MonoBehaviour {

	public Selectable ContinueButton;
	public TypewrittenText Title;

	public float CoverOpenTime = 0.3f;

	void Awake () {
        GetComponent<Selectable>().OnInteract += OpenCover;
        GetComponent<FloatingHoldable>().OnLetGo += CloseCover;
		// The continue handler returns false, while OpenCover returns true for the manual's own
		// interaction.
		ContinueButton.OnInteract += delegate() {
            SceneManager.Instance.SetupState.ToggleInGameManual();
			return false;
		};
	}

	public bool OpenCover() {
        GetComponent<Animator>().SetBool("IsOpen", true);
		Title.TypeText(CoverOpenTime);
		return true;
	}

	public void CloseCover() {
		// The typing is cancelled before the cover closes, so the title does not keep typing on a
		// closed cover.
		Title.Cancel();
        GetComponent<Animator>().SetBool("IsOpen", false);
	}

	protected void HideContents() {
	}
}
