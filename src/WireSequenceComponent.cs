/*
 * A bomb module that spreads a random run of coloured wires over several pages. Awake builds the
 * shared wireSequence list, then creates one WireSequencePage per page plus a trailing finished
 * page; all of them read and write that same list. The down button checks the current page with
 * IsValid and either advances or strikes, and the module passes on reaching the finished page.
 * Each page switch runs the ChangePage coroutine, and IsChangingPage blocks presses until it ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts;
using UnityEngine;

public class WireSequenceComponent : BombComponent
{
	/// <summary>
	/// This is a struct, so changing an entry means copying it out, editing the copy and storing it
	/// back into the list, as PopulateWireSequence and WireSequencePage do.
	/// </summary>
	public struct WireConfiguration
	{
		public bool NoWire;

		public BombGame.WireColor Color;

		/// <summary>
		/// Zero-based count of earlier wires of the same colour in sequence order, set after the
		/// final shuffle.
		/// </summary>
		public int Number;

		/// <summary>
		/// Column the wire ends at, from 0 to NUM_PER_PAGE - 1. The starting slot is the entry's
		/// position within its page.
		/// </summary>
		public int To;

		public bool IsSnipped;

		public WireSequenceWire Wire;
	}

	public float TimeToSolve;

	public float TimerEndDelay;

	public DeathBarParent DeathBarParent;

	public StageIndicatorBar StageIndicator;

	public Selectable UpButton;

	public Selectable DownButton;

	public WireSequencePage PagePrefab;

	public GameObject PageAnchor;

	/// <summary>
	/// Entries are in page order: index i sits in slot i % NUM_PER_PAGE of page i / NUM_PER_PAGE.
	/// </summary>
	protected List<WireConfiguration> wireSequence;

	private Animator animator;

	/// <summary>
	/// Index into pages; it equals NUM_PAGES while the finished page is shown.
	/// </summary>
	protected int currentPage;

	protected float timeRemaining;

	private List<WireSequencePage> pages;

	protected bool timerActive;

	protected bool hasPlayerStarted;

	/// <summary>
	/// Furthest page reached, shown on StageIndicator. It only grows, so going back and then
	/// forward again does not lower the stage.
	/// </summary>
	protected int lastPage;

	public WireSequencePage CurrentPage => pages[currentPage];

	public bool IsChangingPage { get; protected set; }

	public WireSequenceComponent()
	{
		timerActive = true;
	}

	protected override void Awake()
	{
		base.Awake();
		ComponentType = Assets.Scripts.Missions.ComponentTypeEnum.WireSequence;
		timeRemaining = TimeToSolve;
		StageIndicator.NumStages = Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_PAGES;
		// The sequence must exist before PopulatePages, since each page reads its entries and
		// writes wire references into them.
		PopulateWireSequence();
		PopulatePages();
		animator = GetComponent<Animator>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		UpButton.GetComponent<InteractiveObject>().OnInteract += UpButtonPressed;
		DownButton.GetComponent<InteractiveObject>().OnInteract += DownButtonPressed;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		UpButton.GetComponent<InteractiveObject>().OnInteract -= UpButtonPressed;
		DownButton.GetComponent<InteractiveObject>().OnInteract -= DownButtonPressed;
	}

	private void OnDestroy()
	{
		PagePrefab = null;
	}

	public override void Activate()
	{
		base.Activate();
		// With currentPage still 0, this runs ChangePage(0, 0), which reveals the first page and
		// builds its selectables.
		SetCurrentPage(0);
	}

	private void PopulateWireSequence()
	{
		// Builds NUM_COLOURS * NumWiresPerColour candidate wires. Colour index 0 is red, 1 is blue
		// and any other is black, and each wire gets a random end column.
		List<WireConfiguration> wirePool = new List<WireConfiguration>(Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NumWiresPerColour * Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_COLOURS);
		for (int i = 0; i < Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_COLOURS; i++)
		{
			BombGame.WireColor color;
			switch (i)
			{
			default:
				color = BombGame.WireColor.black;
				break;
			case 0:
				color = BombGame.WireColor.red;
				break;
			case 1:
				color = BombGame.WireColor.blue;
				break;
			}
			for (int j = 0; j < Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NumWiresPerColour; j++)
			{
				wirePool.Add(new WireConfiguration
				{
					NoWire = false,
					Color = color,
					To = UnityEngine.Random.Range(0, Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_PER_PAGE),
					IsSnipped = false
				});
			}
		}
		wirePool.Shuffle();
		wireSequence = new List<WireConfiguration>(Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_PAGES * Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_PER_PAGE);
		// Keeps the first NumWiresPerColour shuffled wires plus the last one. With 4 per colour
		// and 3 colours, removing 7 of 12 entries starting at index 4 leaves 5.
		wirePool.RemoveRange(Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NumWiresPerColour, wirePool.Count - Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NumWiresPerColour - 1);
		wireSequence.AddRange(wirePool);
		// Adds BLANK_PAGE_COUNT pages' worth of blank slots, which the next shuffle mixes among
		// the wires.
		for (int k = 0; k < Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_PER_PAGE * Assets.Scripts.Rules.WireSequenceRuleSetGenerator.BLANK_PAGE_COUNT; k++)
		{
			wireSequence.Add(new WireConfiguration
			{
				NoWire = true
			});
		}
		wireSequence.Shuffle();
		bool pageZeroHasWire = false;
		for (int l = 0; l < Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_PER_PAGE; l++)
		{
			if (!wireSequence[l].NoWire)
			{
				pageZeroHasWire = true;
			}
		}
		// Makes sure page 0 shows a wire. The first wire found after page 0 moves into a random
		// slot of page 0 and leaves a blank behind; the scan's first slot is page 0's last, which
		// is blank here.
		if (!pageZeroHasWire)
		{
			for (int m = Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_PER_PAGE - 1; m < wireSequence.Count; m++)
			{
				if (!wireSequence[m].NoWire)
				{
					int index = UnityEngine.Random.Range(0, Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_PER_PAGE);
					wireSequence[index] = wireSequence[m];
					wireSequence[m] = new WireConfiguration
					{
						NoWire = true
					};
					break;
				}
			}
		}
		// Numbers wires per colour in final order; for example, the third red wire gets Number 2.
		// Unknown colours are counted as red.
		int slotInPage = 0;
		int pageIndex = 0;
		int redCount = 0;
		int blueCount = 0;
		int blackCount = 0;
		for (int n = 0; n < wireSequence.Count; n++)
		{
			WireConfiguration wireConfiguration = wireSequence[n];
			if (!wireConfiguration.NoWire)
			{
				switch (wireConfiguration.Color)
				{
				case BombGame.WireColor.red:
				default:
					wireConfiguration.Number = redCount;
					redCount++;
					break;
				case BombGame.WireColor.blue:
					wireConfiguration.Number = blueCount;
					blueCount++;
					break;
				case BombGame.WireColor.black:
					wireConfiguration.Number = blackCount;
					blackCount++;
					break;
				}
				wireSequence[n] = wireConfiguration;
			}
			slotInPage++;
			if (slotInPage >= Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_PER_PAGE)
			{
				slotInPage = 0;
				pageIndex++;
			}
		}
	}

	private void PopulatePages()
	{
		pages = new List<WireSequencePage>();
		for (int i = 0; i < Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_PAGES; i++)
		{
			WireSequencePage wireSequencePage = UnityEngine.Object.Instantiate(PagePrefab);
			pages.Add(wireSequencePage);
			wireSequencePage.transform.parent = PageAnchor.transform;
			wireSequencePage.transform.localRotation = Quaternion.identity;
			wireSequencePage.transform.localPosition = Vector3.zero;
			wireSequencePage.InitPage(i, Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_PER_PAGE, wireSequence);
			wireSequencePage.ParentComponent = this;
			wireSequencePage.gameObject.SetActive(value: false);
		}
		// The finished page is added last, so its index is NUM_PAGES, and it holds no sequence
		// entries.
		WireSequencePage finishedPage = UnityEngine.Object.Instantiate(PagePrefab);
		finishedPage.transform.parent = PageAnchor.transform;
		finishedPage.transform.localRotation = Quaternion.identity;
		finishedPage.transform.localPosition = Vector3.zero;
		finishedPage.InitFinishedPage();
		finishedPage.ParentComponent = this;
		finishedPage.gameObject.SetActive(value: false);
		pages.Add(finishedPage);
	}

	protected IEnumerator ActivateTimer(float delay)
	{
		yield return new WaitForSeconds(delay);
		timerActive = true;
	}

	private void DownButtonPressed(InteractiveObject interactiveObject)
	{
		if (IsActive)
		{
			hasPlayerStarted = true;
			if (currentPage < Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_PAGES && !IsChangingPage)
			{
				// A page is valid when every wire on it that the rules say to cut has been cut.
				if (pages[currentPage].IsValid())
				{
					if (lastPage < currentPage + 1)
					{
						lastPage = currentPage + 1;
						StageIndicator.SetStage(lastPage);
					}
					SetCurrentPage(currentPage + 1);
					// SetCurrentPage has already updated currentPage, so reaching NUM_PAGES here
					// means the player just moved past the last real page.
					if (currentPage == Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_PAGES && !IsSolved)
					{
						HandlePass();
					}
				}
				else
				{
					HandleStrike(Assets.Scripts.Records.InteractionTypeEnum.PushButton);
				}
			}
		}
	}

	private void UpButtonPressed(InteractiveObject interactiveObject)
	{
		if (currentPage > 0 && !IsChangingPage)
		{
			SetCurrentPage(currentPage - 1);
		}
	}

	protected virtual void SetCurrentPage(int newPage)
	{
		// ChangePage starts with the old page before currentPage changes; by the time it reads
		// currentPage after its first wait, the field holds newPage. Once the module is solved,
		// pages no longer change.
		if (newPage >= 0 && newPage < pages.Count && !IsSolved && IsActive)
		{
			StartCoroutine(ChangePage(currentPage, newPage));
			currentPage = newPage;
		}
	}

	protected void UpdateSelectables(WireSequencePage page)
	{
		Selectable moduleSelectable = GetComponent<Selectable>();
		if (moduleSelectable != null)
		{
			// Children holds the up button first, the down button last, and wire i at i + 1. Wires
			// destroyed by InitPage compare equal to null under Unity's equality, so their slots
			// stay null.
			moduleSelectable.Children = new Selectable[page.Wires.Count + 2];
			moduleSelectable.Children[0] = UpButton;
			moduleSelectable.Children[moduleSelectable.Children.Length - 1] = DownButton;
			for (int i = 0; i < page.Wires.Count; i++)
			{
				if (page.Wires[i] != null)
				{
					moduleSelectable.Children[i + 1] = page.Wires[i].GetComponent<Selectable>();
					moduleSelectable.Children[i + 1].Parent = moduleSelectable;
					moduleSelectable.Children[i + 1].x = 0;
					moduleSelectable.Children[i + 1].y = i + 1;
					// Selectable areas are turned on only when this module is the current
					// selection parent or motion controls are in use.
					if ((KTInputManager.Instance.SelectableManager.GetCurrentParent() == moduleSelectable || KTInputManager.Instance.IsMotionControlMode()) && page.Wires[i].GetComponentInChildren<SelectableArea>() != null)
					{
						page.Wires[i].GetComponentInChildren<SelectableArea>().ActivateSelectableArea();
					}
				}
			}
			moduleSelectable.Init();
			Selectable currentSelectable = KTInputManager.Instance.GetCurrentSelectable();
			if ((currentSelectable != null && currentSelectable.Parent == moduleSelectable) || KTInputManager.Instance.IsMotionControlMode())
			{
				moduleSelectable.OnDrillTo();
			}
		}
	}

	/// <summary>
	/// Leaves only the two buttons selectable and switches off highlights and areas on the outgoing
	/// page's wires, so they cannot be picked while pages swap.
	/// </summary>
	protected void ClearSelectables(WireSequencePage page)
	{
		Selectable moduleSelectable = GetComponent<Selectable>();
		moduleSelectable.Children = new Selectable[2];
		moduleSelectable.Children[0] = UpButton;
		UpButton.y = 0;
		moduleSelectable.Children[1] = DownButton;
		DownButton.y = 1;
		for (int i = 0; i < page.Wires.Count; i++)
		{
			if (page.Wires[i] != null)
			{
				page.Wires[i].GetComponent<Selectable>().SetHighlight(on: false);
				if (page.Wires[i].GetComponentInChildren<SelectableArea>() != null)
				{
					page.Wires[i].GetComponentInChildren<SelectableArea>().DeactivateSelectableArea();
				}
			}
		}
	}

	public void HandleWrongWireCut()
	{
		HandleStrike(Assets.Scripts.Records.InteractionTypeEnum.CutWire);
	}

	public void PlayerStarted()
	{
		hasPlayerStarted = true;
	}

	[ContextMenu("Log ToString()")]
	public virtual void LogToString()
	{
		logger.Info(ConfigurationAsString());
	}

	public string ConfigurationAsString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("WireSequenceComponent configuration:\n");
		// slotInPage is the slot within the page, printed as "from". pageIndex is the page index.
		int slotInPage = 0;
		int pageIndex = 0;
		for (int i = 0; i < wireSequence.Count; i++)
		{
			WireConfiguration wireConfiguration = wireSequence[i];
			if (wireConfiguration.NoWire)
			{
				stringBuilder.AppendFormat("{0}) [Blank]\n", pageIndex);
			}
			else
			{
				stringBuilder.AppendFormat("{0}) {1} from {2} to {3}{4}\n", pageIndex, wireConfiguration.Color.ToString(), slotInPage, wireConfiguration.To, wireConfiguration.IsSnipped ? " [snipped]" : string.Empty);
			}
			slotInPage++;
			if (slotInPage >= Assets.Scripts.Rules.WireSequenceRuleSetGenerator.NUM_PER_PAGE)
			{
				slotInPage = 0;
				pageIndex++;
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Lowers the module, swaps the active page after 0.7 seconds, and raises the module unless it
	/// is solved. After another 0.7 seconds it clears IsChangingPage and rebuilds the selectables.
	/// </summary>
	public IEnumerator ChangePage(int lastPage, int newPage)
	{
		IsChangingPage = true;
		if (animator != null)
		{
			animator.SetBool("Lower", value: true);
		}
		ClearSelectables(pages[lastPage]);
		DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransformAndForget("wiresequence", base.transform);
		yield return new WaitForSeconds(0.7f);
		pages[lastPage].gameObject.SetActive(value: false);
		pages[newPage].gameObject.SetActive(value: true);
		// This reads the field currentPage, already set to the destination, not the lastPage
		// parameter, which hides the field of the same name.
		WireSequencePage page = pages[currentPage];
		if (animator != null && !IsSolved)
		{
			animator.SetBool("Lower", value: false);
		}
		yield return new WaitForSeconds(0.7f);
		IsChangingPage = false;
		UpdateSelectables(page);
	}

	public override void PrepareForBatch()
	{
		foreach (WireSequencePage page in pages)
		{
			page.gameObject.SetActive(value: true);
		}
	}

	public override void BatchComplete()
	{
		foreach (WireSequencePage page in pages)
		{
			page.gameObject.SetActive(value: false);
		}
		pages[currentPage].gameObject.SetActive(value: true);
	}
}
