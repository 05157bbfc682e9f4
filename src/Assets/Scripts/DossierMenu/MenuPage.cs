/*
 * Base class for one dossier menu page. It builds entries from prefabs held by the Parent menu,
 * stacks them below Parent.EntryAnchor and wires their Selectables into a grid under the page's
 * own pass-through Selectable for navigation. Initialize runs CreateEntries and then
 * RefreshLayout, which positions the entries and rebuilds the grid, and subclasses override these
 * steps. Parent must be assigned before Initialize, because every Add method reads its prefabs and
 * anchor.
 */
using Assets.Scripts.Platform;

using DarkTonic.MasterAudio;

using log4net;

using System.Collections.Generic;

using UnityEngine;

namespace Assets.Scripts.DossierMenu
{
	public class MenuPage : MonoBehaviour
	{
		protected static readonly ILog logger = LogManager.GetLogger(typeof(MenuPage));

		public MainMenu Parent;

		protected List<MenuEntry> entryList;

		protected Selectable selectable;

		protected string menuTerm = "Dossier/title_menu";

		/// <summary>
		/// Creates the page's navigation node, and cancel input on it runs OnExit. Its Children are
		/// filled later by SetupSelectionHierarchy, which also replaces the row length of 1 set
		/// here.
		/// </summary>
		public virtual void Awake()
		{
			selectable = base.gameObject.AddComponent<Selectable>();
			selectable.ChildRowLength = 1;
			selectable.IsPassThrough = true;
			selectable.OnCancel += OnExit;
		}

		public virtual void Initialize()
		{
			CreateEntries();
			RefreshLayout();
		}

		/// <summary>
		/// The base version only resets entryList. Overrides recreate the list themselves and then
		/// call the Add methods, which append to it.
		/// </summary>
		public virtual void CreateEntries()
		{
			entryList = new List<MenuEntry>();
		}

		/// <summary>
		/// Spawns the prefab at the world origin with the anchor's rotation and parents it to this
		/// page, and PositionEntries sets its real position later. Scale is reset to one after
		/// reparenting so the entry takes on this page's scale. entryList must already exist, so
		/// call this from CreateEntries.
		/// </summary>
		protected MenuEntry AddEntry(string entryName, string entryTerm, Selectable.OnInteractHandler onInteract, string localizedText = null)
		{
			GameObject original = Parent.MenuEntryPrefab;
			Vector3 position = Vector3.zero;
			Quaternion rotation = Parent.EntryAnchor.rotation;
			GameObject entryObject = Object.Instantiate(original, position, rotation);
			entryObject.name = entryName;
			entryObject.transform.parent = base.transform;
			entryObject.transform.localScale = Vector3.one;
			MenuEntry entry = entryObject.GetComponent<MenuEntry>();
			entry.SetTerm(entryTerm, localizedText);
			entry.OnInteract += onInteract;
			entryList.Add(entry);
			return entry;
		}

		/// <summary>
		/// Uses the same spawning steps as AddEntry. A non-empty valueTerm localizes the value
		/// text, an empty labelTerm hides the label, and the two callbacks go to the inner buttons,
		/// not the row.
		/// </summary>
		protected MenuEntryPlusMinus AddPlusMinusEntry(string entryName, string labelTerm, string valueTerm, Selectable.OnInteractHandler onMinus, Selectable.OnInteractHandler onPlus)
		{
			GameObject original = Parent.MenuEntryPlusMinusPrefab;
			Vector3 position = Vector3.zero;
			Quaternion rotation = Parent.EntryAnchor.rotation;
			GameObject entryObject = Object.Instantiate(original, position, rotation);
			entryObject.name = entryName;
			entryObject.transform.parent = base.transform;
			entryObject.transform.localScale = Vector3.one;
			MenuEntryPlusMinus entry = entryObject.GetComponent<MenuEntryPlusMinus>();
			if (!string.IsNullOrEmpty(valueTerm))
			{
				Localization.SetTerm(valueTerm, entry.Value.gameObject);
			}
			if (string.IsNullOrEmpty(labelTerm) && entry.Label != null)
			{
				entry.Label.gameObject.SetActive(value: false);
			}
			else
			{
				Localization.SetTerm(labelTerm, entry.Label.gameObject);
			}
			entry.MinusEntry.OnInteract += onMinus;
			entry.PlusEntry.OnInteract += onPlus;
			entryList.Add(entry);
			return entry;
		}
		
		protected MenuEntryCurrentProfile AddCurrentProfileEntry(string entryName, Selectable.OnInteractHandler onChangeProfile)
		{
			GameObject original = Parent.MenuEntryCurrentProfilePrefab;
			Vector3 position = Vector3.zero;
			Quaternion rotation = Parent.EntryAnchor.rotation;
			GameObject entryObject = Object.Instantiate(original, position, rotation);
			entryObject.name = entryName;
			entryObject.transform.parent = base.transform;
			entryObject.transform.localScale = Vector3.one;
			MenuEntryCurrentProfile entry = entryObject.GetComponent<MenuEntryCurrentProfile>();
			entry.ChangeProfileEntry.OnInteract += onChangeProfile;
			entryList.Add(entry);
			return entry;
		}

		protected void RefreshLayout()
		{
			PositionEntries();
			SetupSelectionHierarchy();
		}
		
		/// <summary>
		/// Lays out visible entries top to bottom along the anchor's down axis, centering each one
		/// on its own height. A top gap of 0.2 minus the total height, clamped to 0..0.03, comes
		/// first: a total of 0.18 gives 0.02, 0.10 gives 0.03 and 0.25 gives 0. Hidden entries are
		/// deactivated and take no space.
		/// </summary>
		protected virtual void PositionEntries()
		{
			Vector3 position = Parent.EntryAnchor.position;
			float totalHeight = 0f;
			foreach (MenuEntry entry in entryList)
			{
				if (!entry.IsHidden)
				{
					totalHeight += entry.GetHeight();
				}
			}
			float gapFreeHeight = 0.2f;
			float maxTopGap = 0.03f;
			float topGap = Mathf.Clamp(gapFreeHeight - totalHeight, 0f, maxTopGap);
			position -= Parent.EntryAnchor.rotation * new Vector3(0f, topGap, 0f);
			foreach (MenuEntry entry in entryList)
			{
				if (!entry.IsHidden)
				{
					float height = entry.GetHeight();
					entry.gameObject.SetActive(value: true);
					// Moves half a height down to the entry's center, then the other half down
					// below it. Two entries of 0.045 get centers 0.0225 and 0.0675 below the
					// start.
					position -= Parent.EntryAnchor.rotation * new Vector3(0f, height / 2f, 0f);
					entry.transform.position = position;
					position -= Parent.EntryAnchor.rotation * new Vector3(0f, height / 2f, 0f);
				}
				else
				{
					entry.gameObject.SetActive(value: false);
				}
			}
		}

		/// <summary>
		/// Builds a row-major grid with one row per visible entry, as wide as the largest
		/// GetSelectableCount (at least 1), and pads short rows with null. For counts 1, 2, 1 the
		/// grid is [a, null, m, p, b, null]. GetSelectables must not return more items than
		/// GetSelectableCount.
		/// </summary>
		protected virtual void SetupSelectionHierarchy()
		{
			int visibleEntryCount = 0;
			int rowLength = 1;
			foreach (MenuEntry entry in entryList)
			{
				if (!entry.IsHidden)
				{
					visibleEntryCount++;
					int selectableCount = entry.GetSelectableCount();
					if (selectableCount > rowLength)
					{
						rowLength = selectableCount;
					}
				}
			}
			selectable.ChildRowLength = rowLength;
			selectable.Children = new Selectable[visibleEntryCount * rowLength];
			int childIndex = 0;
			foreach (MenuEntry entry in entryList)
			{
				if (entry.IsHidden)
				{
					continue;
				}
				int entrySelectableCount = 0;
				foreach (Selectable entrySelectable in entry.GetSelectables())
				{
					this.selectable.Children[childIndex++] = entrySelectable;
					entrySelectableCount++;
				}
				for (int j = 0; j < rowLength - entrySelectableCount; j++)
				{
					this.selectable.Children[childIndex++] = null;
				}
			}
			Selectable[] children = this.selectable.Children;
			foreach (Selectable child in children)
			{
				if (child != null)
				{
					child.Parent = this.selectable;
				}
			}
			// Init runs only after Children and their Parent links are set. In motion control mode
			// the page then drills into its children at once.
			this.selectable.Init();
			if (KTInputManager.Instance.IsMotionControlMode())
			{
				this.selectable.OnDrillTo();
			}
		}

		/// <summary>
		/// Reads menuTerm here, so a subclass may set it at any point before Show.
		/// </summary>
		public virtual void Show(float titleTypeDelay = 0f, bool playSound = true)
		{
			if (playSound)
			{
				MasterAudio.PlaySound3DAtTransformAndForget("pageturnbinder", base.transform);
			}
			Parent.TitleText.gameObject.SetActive(value: true);
			Localization.SetTerm(menuTerm, Parent.TitleText.gameObject);
			Parent.TitleText.TypeText(titleTypeDelay);
		}

		/// <summary>
		/// Cancels any title typing, asks Parent to leave this page and clears the remembered
		/// selection.
		/// </summary>
		protected virtual bool OnExit()
		{
			Parent.TitleText.Cancel();
			Parent.ExitCurrentPage();
			selectable.LastSelectedChild = null;
			return true;
		}

		protected bool ShowOptionsMenu()
		{
			logger.InfoFormat("ShowOptionsMenu");
			Parent.PushMenuPage(MenuPageEnum.OptionsMenu, 0f);
			return true;
		}

		protected bool ShowAccessibilityMenu()
		{
			logger.InfoFormat("ShowAccessibilityMenu");
			Parent.PushMenuPage(MenuPageEnum.AccessibilityMenu, 0f);
			return true;
		}

		protected bool ShowCreditsMenu()
		{
			logger.InfoFormat("ShowCreditsMenu");
			Parent.PushMenuPage(MenuPageEnum.CreditsMenu, 0f);
			return true;
		}

		protected bool ShowDemoMenu()
		{
			logger.InfoFormat("ShowDemoMenu");
			Parent.PushMenuPage(MenuPageEnum.DemoMenu, 0f);
			return true;
		}

		/// <summary>
		/// Records where the language screen was opened from before leaving. From the title menu
		/// this is a screen swap; otherwise it is an unlock state entered from setup.
		/// </summary>
		protected bool ShowLanguageScreen()
		{
			logger.InfoFormat("ShowLanguageScreen");
			if (Parent.InTitleMenu)
			{
				LanguageScreen.CurrentState = LanguageScreen.State.FromTitleMenu;
				Parent.ParentMenuManager.TransitionToScreen(MenuManager.ScreenType.LanguageScreen, MenuManager.TransitionType.Swap);
			}
			else
			{
				LanguageScreen.CurrentState = LanguageScreen.State.FromSetupRoom;
				SceneManager.Instance.EnterUnlockStateFromSetup(UnlockState.DisplayType.LanguageSelect);
			}
			return true;
		}

		protected bool ShowSoundMenu()
		{
			logger.InfoFormat("ShowSoundMenu");
			Parent.PushMenuPage(MenuPageEnum.SoundMenu, 0f);
			return true;
		}

		protected bool ShowGraphicsMenu()
		{
			logger.InfoFormat("ShowGraphicsMenu");
			Parent.PushMenuPage(MenuPageEnum.GraphicsMenu, 0f);
			return true;
		}

		/// <summary>
		/// Exits this page directly in motion control mode and otherwise defers to
		/// CommonMenuUtil.Back. Unlike the Show methods, it returns false.
		/// </summary>
		public bool BackDelegate()
		{
			if (KTInputManager.Instance.IsMotionControlMode())
			{
				OnExit();
			}
			else
			{
				CommonMenuUtil.Back();
			}
			return false;
		}
	}
}
