/*
 * Lets the player edit the accessibility veto list in the player settings. Each veto slot has a
 * minus and a plus button that step the slot through a list of solvable module types, sorted by
 * localized name and headed by Empty, skipping types another slot already holds. Initialize builds
 * that list and fills in the labels, CreateEntries wires the buttons, and SetupSelectionHierarchy
 * lays them out in rows of two with Back last. A change is written straight into PlayerSettings
 * and marked dirty; OnExit saves it to storage once when the page closes.
 */
using UnityEngine;
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using Assets.Scripts.Missions;
using Assets.Scripts.Input;
using Assets.Scripts.Settings;

namespace Assets.Scripts.DossierMenu
{
	public class AccessibilityMenuPage : MenuPage
	{
		/// <summary>
		/// Slot i edits AccessibilityVeto[i] in the player settings, and each element supplies the
		/// minus entry, the plus entry and the Value label for that slot.
		/// </summary>
		public MenuEntryPlusMinus[] Vetos = new MenuEntryPlusMinus[3];

		public Transform BackEntryTransform;

		protected MenuEntry BackEntry;
		/// <summary>
		/// Set by every plus or minus press so that OnExit saves once per visit rather than on each
		/// press.
		/// </summary>
		protected bool settingsChanged;

		protected enum CycleDirection
		{
			Forward = 0,
			Backward = 1
		}

		/// <summary>
		/// Empty at index 0, then the solvable types in display-name order; CycleVeto walks this
		/// order without wrapping around.
		/// </summary>
		protected List<ComponentTypeEnum> solvableTypes;

		public override void Initialize()
		{
			base.Initialize();
			menuTerm = "Dossier/title_accessibility";

			// Generate a sorted list of names and types.
			ComponentTypeEnum[] solvableComponents = MissionUtil.GetBaseGameSpecialComponentList(SpecialComponentTypeEnum.ALL_SOLVABLE).ToArray();
			string[] displayNames = new string[solvableComponents.Length];
			for (int i = 0; i < solvableComponents.Length; i++)
				displayNames[i] = MissionUtil.GetLocalizedModuleName(solvableComponents[i]);
			// Array.Sort with a keys array reorders solvableComponents in step with the sorted
			// names, e.g. names [C, A, B] with types [x, y, z] give types [y, z, x].
			Array.Sort(displayNames, solvableComponents);

			// Add the sorted component list to the solvable components list.
			solvableTypes = new List<ComponentTypeEnum>() { ComponentTypeEnum.Empty };
			// With Empty first, stepping a slot backward far enough clears it.
			solvableTypes.AddRange(solvableComponents);

			// Shows the vetoes already stored in the settings as soon as the page is built.
			UpdateText();
		}

		#region Menu Entries
		public override void CreateEntries()
		{
			entryList = new List<MenuEntry>();

			// Lets create the veto plus/minus buttons
			for (int i = 0; i < Vetos.Length; i++)
			{
				// A copy is needed because a for loop shares one variable, so lambdas capturing i
				// would all see its final value.
				int vetoIndex = i;
				Vetos[i].MinusEntry.OnInteract += () => DecreaseVeto(vetoIndex);
				Vetos[i].PlusEntry.OnInteract += () => IncreaseVeto(vetoIndex);
				// Minus then plus per slot, so with ChildRowLength 2 each veto's buttons form one
				// row of the selection grid.
				entryList.Add(Vetos[i].MinusEntry);
				entryList.Add(Vetos[i].PlusEntry);
			}

			// Lets create the back button
			BackEntry = AddEntry("Back", "General/menu_back", new Selectable.OnInteractHandler(BackDelegate));
		}

		protected override void PositionEntries()
		{
			// Lets move the back button into position
			BackEntry.transform.localPosition = BackEntryTransform.localPosition;
			BackEntry.transform.localRotation = BackEntryTransform.localRotation;
			// The placeholder only supplies a pose, so it is removed once its position and
			// rotation have been copied.
			Destroy(BackEntryTransform.gameObject);
		}
		#endregion

		#region Selection Hierarchy
		protected override void SetupSelectionHierarchy()
		{
			// Count the number of entries that are not hidden
			int numEntries = entryList.Where(x => !x.IsHidden).Count() + 1; //(+1 for the back entry at the end which isn't part of entryList)

			// Set the number of children that our selection host has
			selectable.Children = new Selectable[numEntries];
			selectable.ChildRowLength = 2;

			int childIndex = 0;
			foreach (MenuEntry entry in entryList)
			{
				// Only add a child if the entry is not hidden
				if (!entry.IsHidden)
				{
					// childIndex only advances for visible entries, so hidden entries leave no
					// gaps in the grid.
					selectable.Children[childIndex++] = entry.GetComponent<Selectable>();
				}
			}

			// Back fills the extra slot that numEntries reserved at the end.
			selectable.Children[selectable.Children.Length - 1] = BackEntry.GetComponent<Selectable>();

			// Run setup for the selection hierarchy
			foreach (Selectable child in selectable.Children)
				child.Parent = selectable;
			// Children get their parent before Init runs.
			selectable.Init();

			// Drill to the first child when the page loads (in motion control mode).
			if (KTInputManager.Instance.IsMotionControlMode())
			{
				selectable.OnDrillTo();
			}
		}
		#endregion

		#region Veto
		protected bool DecreaseVeto(int vetoIndex)
		{
			logger.InfoFormat("DecreaseVeto " + vetoIndex);

			// Slots beyond the length of the settings array are left unchanged, but the press
			// still marks the page dirty and plays feedback.
			if (vetoIndex < PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto.Length)
				PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto[vetoIndex] =
					this.CycleVeto(vetoIndex, CycleDirection.Backward);
			settingsChanged = true;

			UpdateText();

			// Audio and a haptic pulse at the pressed button confirm the press.
			MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);

			KTInputManager.Instance.AddInteractionPunch(Vetos[vetoIndex].MinusEntry.transform.position,
				AbstractHapticUtil.HapticType.DossierPress, 1f, 0.75f, 0.3f);

			return false;
		}

		protected bool IncreaseVeto(int vetoIndex)
		{
			logger.InfoFormat("IncreaseVeto " + vetoIndex);

			if (vetoIndex < PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto.Length)
				PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto[vetoIndex] =
					this.CycleVeto(vetoIndex, CycleDirection.Forward);
			settingsChanged = true;

			UpdateText();

			MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);

			KTInputManager.Instance.AddInteractionPunch(Vetos[vetoIndex].PlusEntry.transform.position,
				AbstractHapticUtil.HapticType.DossierPress, 1f, 0.75f, 0.3f);

			return false;
		}

		/// <summary>
		/// Starts at the neighbour of the slot's current type in solvableTypes and walks in the
		/// given direction, returning the first type that no other slot holds. If it reaches the
		/// end, the current value is kept. Example: list [Empty, A, B, C] and vetoes [A, B, Empty];
		/// forward on slot 0 skips B (held by slot 1) and returns C, and backward on slot 0 returns
		/// Empty.
		/// </summary>
		protected ComponentTypeEnum CycleVeto(int vetoIndex, CycleDirection direction)
		{
			ComponentTypeEnum[] veto = PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto;
			ComponentTypeEnum vetoType = veto[vetoIndex];

			int cursor = solvableTypes.IndexOf(vetoType); //The index of the current veto in solvableTypes
			ComponentTypeEnum ret = vetoType; //The selected veto

			int nextIndex = (direction == CycleDirection.Forward) ? cursor + 1 : cursor - 1; //The next index to search
			// Forward stops before Count; backward stops after index 0, which is included.
			int endIndex = (direction == CycleDirection.Forward) ? solvableTypes.Count : 0; //Can't exceed this index
			int direcMul = (direction == CycleDirection.Forward) ? 1 : -1;
			for (int i = nextIndex; (direction == CycleDirection.Forward) ? (i < endIndex) : (i >= endIndex); i += direcMul)
			{
				ComponentTypeEnum type = solvableTypes[i];
				bool ok = true;
				for (int j = 0; j < veto.Length; j++)
				{
					// The slot's own value never blocks it, and Empty never conflicts, so several
					// slots can be Empty at once.
					if ((j != vetoIndex) && (type != ComponentTypeEnum.Empty) && (veto[j] == type))
					{
						ok = false;
						break;
					}
				}
				if (ok)
				{
					ret = type;
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Sets each slot's label to the localization term of its stored module type, so the text
		/// follows the current language.
		/// </summary>
		protected void UpdateText()
		{
			for (int i = 0; i < Vetos.Length; i++)
			{
				if (i < PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto.Length)
				{
					ComponentTypeEnum ctype = PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto[i];
					Localization.SetTerm(MissionUtil.GetTermForModuleName(ctype), Vetos[i].Value.gameObject);
				}
			}
		}
		#endregion

		#region Menu Navigation
		/// <summary>
		/// Writes the settings to storage only if a veto changed during this visit, and clears the
		/// flag so a later exit does not save again.
		/// </summary>
		protected override bool OnExit()
		{
			if (settingsChanged)
			{
				settingsChanged = false;
				PlayerSettingsManager.Instance.SavePlayerSettings();
			}

			return base.OnExit();
		}
		#endregion
	}
}
