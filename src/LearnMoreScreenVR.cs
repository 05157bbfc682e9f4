/*
 * Finishes the learn-more screen from a single VR button whose label, set when CurrentState is
 * assigned, reads next, back or finish depending on where the screen was opened from.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class LearnMoreScreenVR : LearnMoreScreen {
	// PROPERTIES

	public override State CurrentState {
		get { return currentState; }
		set {
			currentState = value;
			switch(currentState) {
				case State.FirstShowing:
					Localization.SetTerm("General/menu_next", NextButtonText.gameObject);
					break;
				case State.VerificationScreenLearnMore:
					Localization.SetTerm("General/menu_back", NextButtonText.gameObject);
					break;
				case State.FromSetupRoom:
					Localization.SetTerm("General/menu_finish", NextButtonText.gameObject);
					break;
			}
		}
	}

	protected override void SetupButtons(Selectable buttonParent) {
		// Only child 0 is wired, and its click goes straight to Finish.
		buttonParent.Children[0].OnInteract += () => {
			MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", buttonParent.Children[0].transform);

			Finish();

			return false;
		};
	}
}
