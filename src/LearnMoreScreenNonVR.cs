/*
 * Pages through a row of animated panels using Previous and Next buttons. currentPanel is the page
 * index; each click changes it, then UpdatePanelVisuals turns and fades every panel relative to
 * it. ConfigureButtons then shows or hides Previous, adds it to or removes it from the root
 * Selectable's children, and relabels Next. Clicking Next on the last panel pushes the index to
 * the panel count and calls Finish.
 */
using System;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;


public class LearnMoreScreenNonVR : LearnMoreScreen {
	public TextMeshPro PreviousButtonText;
	public FadeOnOff PreviousButton;

	[Tooltip("The panels that should be shown when running on a screen device where the player may need to come up with clever ways to hide the screen.")]
	public AnimatedPanel[] PanelsCleverHiding;
	[Tooltip("The panels that should be shown when running on a tablet-like device where the player does not need to come up with clever ways to hide the screen.")]
	public AnimatedPanel[] PanelsTablet;
	/// <summary>
	/// Every panel loop in this class reads the array through this property.
	/// </summary>
	protected AnimatedPanel[] PlatformPanels {
		get { return PanelsCleverHiding; }
	}

	/// <summary>
	/// 0 is the first panel; PlatformPanels.Length means past the last one, which is when Finish is
	/// called.
	/// </summary>
	protected int currentPanel;

	public float PanelRotateStepSize = 60f;
	public float PreviousPanelOpacity = 0.75f;

	// PROPERTIES

	public override State CurrentState {
		get { return currentState; }
		set {
			currentState = value;
			// Reapplies the button setup so it matches the new state straight away.
			ConfigureButtons();
		}
	}

	// Start the player off seeing the first learnmore panel
	protected override void Awake() {
		// Hidden before base.Awake wires the buttons, so Previous starts inactive until the first
		// Next click turns it on.
		PreviousButton.gameObject.SetActive(false);

		base.Awake();
	}

	public override void EnterScreen(Action onComplete) {
		base.EnterScreen(onComplete);

		UpdatePanelVisuals();
		ConfigureButtons();
	}

	protected override void SetupButtons(Selectable buttonParent) {
		// Child 0 is the Previous slot. ConfigureButtons nulls it on the first panel and puts the
		// Previous button's Selectable back on the second.
		buttonParent.Children[0].OnInteract += () => {
			MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", buttonParent.Children[0].transform);

			currentPanel--;
			UpdatePanelVisuals();
			ConfigureButtons();

			return false;
		};

		buttonParent.Children[1].OnInteract += () => {
			// On the first Next click the Previous object is activated and UpdateImmediate is
			// called right away.
			if(!PreviousButton.gameObject.activeSelf) {
				PreviousButton.gameObject.SetActive(true);
				PreviousButton.UpdateImmediate();
			}

			MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", buttonParent.Children[1].transform);

			currentPanel++;
			UpdatePanelVisuals();
			ConfigureButtons();

			// Checked after the visuals update, so the last panel has already turned away when
			// Finish runs.
			if(currentPanel == PlatformPanels.Length) {
				Finish();
			}

			return false;
		};
	}

	protected void UpdatePanelVisuals() {
		for(int i = 0; i < PlatformPanels.Length; i++) {
			// Panels at or past the current one get small angles and earlier ones larger. With a
			// step of 60 and currentPanel 2, panels 0–3 get 180, 120, 60 and 0; panels further
			// ahead would go negative and clamp to 0.
			float rotation = Mathf.Clamp((currentPanel - i + 1) * PanelRotateStepSize, 0, 359);
			float opacity;
			// Only the current panel is fully opaque and the one just before it is partly visible;
			// all others are hidden.
			if(currentPanel == i) {
				opacity = 1f;
			} else if(currentPanel == i + 1) {
				opacity = PreviousPanelOpacity;
			} else {
				opacity = 0f;
			}

			PlatformPanels[i].MoveToPosition(rotation, opacity);
		}
	}

	public override void Pause() {
		base.Pause();

		foreach(var panel in PlatformPanels) {
			panel.Pause();
		}

		PreviousButton.Pause();
	}

	public override void Resume() {
		base.Resume();

		foreach(var panel in PlatformPanels) {
			panel.Resume();
		}

		PreviousButton.Resume();
	}

	protected override void Cleanup() {
		foreach(var panel in PlatformPanels) {
			panel.Cleanup();
		}

		base.Cleanup();
	}

	protected void ConfigureButtons() {
		var selectable = GetComponent<Selectable>();

		// On the first panel, Previous is hidden and its selectable area deactivated. Selection
		// moves to Next if this screen owns input, and slot 0 is emptied and re-initialised so
		// navigation skips Previous.
		if(currentPanel <= 0) { //first panel
			PreviousButton.Visible = false;

			var prevSelectable = PreviousButton.GetComponent<Selectable>();
			if(prevSelectable.SelectableArea != null) {
				prevSelectable.SelectableArea.DeactivateSelectableArea();
			}

			if(KTInputManager.Instance.RootSelectable == selectable) {
				KTInputManager.Instance.Select(selectable.Children[1]);
			}

			selectable.Children[0] = null;
			selectable.Init();
		} else {
			PreviousButton.Visible = true;
		}

		// This runs both when moving forward from panel 0 and when moving back from panel 2,
		// restoring Previous into slot 0 each time.
		if(currentPanel == 1) { //second panel
			var prevSelectable = PreviousButton.GetComponent<Selectable>();
			selectable.Children[0] = prevSelectable;
			if(prevSelectable.SelectableArea != null) {
				prevSelectable.SelectableArea.ActivateSelectableArea();
			}
			selectable.Init();
		}

		// The last panel and anything beyond it show Finish instead of Next.
		if(currentPanel >= PlatformPanels.Length - 1) {
			Localization.SetTerm("General/menu_finish", NextButtonText.gameObject);
		} else {
			Localization.SetTerm("General/menu_next", NextButtonText.gameObject);
		}
	}
}
