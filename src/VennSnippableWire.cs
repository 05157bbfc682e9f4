/*
 * Drives one Venn wire's visuals and its cut. The wire holds an intact and a snipped mesh for each
 * of six colors, plus an LED and a symbol. The parent may set the state more than once through
 * SetState, then calls RemoveUnneededColors, which destroys every mesh pair but the chosen one and
 * locks the color. Interact snips the wire once, tells the parent through Snipped, and swaps in
 * the snipped mesh and its highlight. The LED shows its real state only after Activate.
 */
using System;
using Assets.Scripts.Input;
using UnityEngine;

public class VennSnippableWire : InteractiveObject
{
	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof (VennSnippableWire));

	public GameObject WireRed;
	public GameObject WireBlue;
	public GameObject WireWhite;
	public GameObject WireRedBlue;
	public GameObject WireRedWhite;
	public GameObject WireBlueWhite;
	public GameObject WireSnippedRed;
	public GameObject WireSnippedBlue;
	public GameObject WireSnippedWhite;
	public GameObject WireSnippedRedBlue;
	public GameObject WireSnippedRedWhite;
	public GameObject WireSnippedBlueWhite;
	public GameObject LEDOn;
	public GameObject LEDOff;
	public GameObject LEDGlow;
	public GameObject SymbolText;

	public IWireParent ParentComponent;

	public int WireIndex;

	public Assets.Scripts.Components.VennWire.VennWireColor Color { get; protected set; }

	/// <summary>
	/// The glow ends inactive whatever its prefab state. If it started inactive, the brief
	/// activation gives its components their Unity Awake call.
	/// </summary>
	public virtual void Awake()
	{
		LEDGlow.SetActive(true);
		LEDGlow.SetActive(false);
	}

	public void SetState(Assets.Scripts.Components.VennWire.VennWireColor color, bool ledOn, bool symbolOn)
	{
		SetColor(color);
		SetSymbol(symbolOn);
		SetLED(ledOn);
	}

	/// <summary>
	/// One-way: once activated, the LED meshes follow IsLEDOn, and repeated calls do nothing.
	/// </summary>
	public void Activate()
	{
		if ( !isActivated )
		{
			isActivated = true;
			RefreshLED();
		}
	}

	protected void SetSymbol(bool enabled)
	{
		SymbolText.SetActive(enabled);
	}

	public bool HasSymbol
	{
		get { return SymbolText.activeSelf; }
	}

	protected void SetLED(bool enabled)
	{
		IsLEDOn = enabled;
		RefreshLED();
	}

	/// <summary>
	/// Before activation the LED always shows off with no glow, whatever IsLEDOn holds.
	/// </summary>
	protected void RefreshLED()
	{
		if ( isActivated )
		{
			LEDOn.SetActive(IsLEDOn);
			LEDOff.SetActive(!IsLEDOn);
			LEDGlow.SetActive(IsLEDOn);
		}
		else
		{
			LEDOn.SetActive(false);
			LEDOff.SetActive(true);
			LEDGlow.SetActive(false);
		}
	}

	public bool IsLEDOn { get; protected set; }

	/// <summary>
	/// Allowed any number of times until RemoveUnneededColors locks it. After that the call logs an
	/// error and the old color stays, since the other meshes may be gone.
	/// </summary>
	public void SetColor(Assets.Scripts.Components.VennWire.VennWireColor newColor)
	{
		if ( hasColorBeenSet )
		{
			logger.Error("Tried to set venn wire color, but color has already been set (and thus other colors have already been destroyed).");
			return;
		}

		Color = newColor;
		RefreshModel();
	}

	/// <summary>
	/// None matches none of the six colors, so pruning destroys every mesh pair. RefreshModel
	/// briefly shows the white meshes for None before that happens.
	/// </summary>
	public void DestroyAllColors()
	{
		SetState(Assets.Scripts.Components.VennWire.VennWireColor.None, false, false);
		RemoveUnneededColors();
	}

	/// <summary>
	/// Keeps only the intact and snipped meshes whose color equals Color exactly: Red|White keeps
	/// WireRedWhite and WireSnippedRedWhite and destroys the other ten. It runs once and then locks
	/// SetColor.
	/// </summary>
	public void RemoveUnneededColors()
	{
		if ( hasColorBeenSet )
		{
			logger.Error("Tried to remove unused colors from venn wire, but other colors have already been destroyed.");
			return;
		}

		if ( Color != Assets.Scripts.Components.VennWire.VennWireColor.Red )
		{
			UnityEngine.Object.Destroy(WireRed.gameObject);
			UnityEngine.Object.Destroy(WireSnippedRed.gameObject);
		}

		if ( Color != Assets.Scripts.Components.VennWire.VennWireColor.Blue )
		{
			UnityEngine.Object.Destroy(WireBlue.gameObject);
			UnityEngine.Object.Destroy(WireSnippedBlue.gameObject);
		}

		if ( Color != Assets.Scripts.Components.VennWire.VennWireColor.White )
		{
			UnityEngine.Object.Destroy(WireWhite.gameObject);
			UnityEngine.Object.Destroy(WireSnippedWhite.gameObject);
		}

		if ( Color != (Assets.Scripts.Components.VennWire.VennWireColor.Red | Assets.Scripts.Components.VennWire.VennWireColor.Blue) )
		{
			UnityEngine.Object.Destroy(WireRedBlue.gameObject);
			UnityEngine.Object.Destroy(WireSnippedRedBlue.gameObject);
		}

		if ( Color != (Assets.Scripts.Components.VennWire.VennWireColor.Red | Assets.Scripts.Components.VennWire.VennWireColor.White) )
		{
			UnityEngine.Object.Destroy(WireRedWhite.gameObject);

			UnityEngine.Object.Destroy(WireSnippedRedWhite.gameObject);
		}

		if ( Color != (Assets.Scripts.Components.VennWire.VennWireColor.Blue | Assets.Scripts.Components.VennWire.VennWireColor.White) )
		{
			UnityEngine.Object.Destroy(WireBlueWhite.gameObject);
			UnityEngine.Object.Destroy(WireSnippedBlueWhite.gameObject);
		}

		hasColorBeenSet = true;
	}

	/// <summary>
	/// Tests bits in a fixed order (Red+Blue, Red+White, Red, Blue+White, Blue, else White), so a
	/// color with neither Red nor Blue shows white. Only the pair for the current color is touched,
	/// which keeps it clear of pruned meshes. The selectable's highlight is pointed at whichever
	/// mesh is visible.
	/// </summary>
	protected void RefreshModel()
	{
		selectable = GetComponent<Selectable>();

		if ( (Color & Assets.Scripts.Components.VennWire.VennWireColor.Red) == Assets.Scripts.Components.VennWire.VennWireColor.Red )
		{
			if ( (Color & Assets.Scripts.Components.VennWire.VennWireColor.Blue) == Assets.Scripts.Components.VennWire.VennWireColor.Blue )
			{
				WireRedBlue.SetActive(!snipped);
				WireSnippedRedBlue.SetActive(snipped);

				if ( snipped )
				{
					selectable.Highlight = WireSnippedRedBlue.GetComponent<Highlightable>();
				}
				else
				{
					selectable.Highlight = WireRedBlue.GetComponent<Highlightable>();
				}
			}
			else if ( (Color & Assets.Scripts.Components.VennWire.VennWireColor.White) == Assets.Scripts.Components.VennWire.VennWireColor.White )
			{
				WireRedWhite.SetActive(!snipped);
				WireSnippedRedWhite.SetActive(snipped);

				if ( snipped )
				{
					selectable.Highlight = WireSnippedRedWhite.GetComponent<Highlightable>();
				}
				else
				{
					selectable.Highlight = WireRedWhite.GetComponent<Highlightable>();
				}
			}
			else
			{
				WireRed.SetActive(!snipped);
				WireSnippedRed.SetActive(snipped);

				if ( snipped )
				{
					selectable.Highlight = WireSnippedRed.GetComponent<Highlightable>();
				}
				else
				{
					selectable.Highlight = WireRed.GetComponent<Highlightable>();
				}
			}
		}
		else if ( (Color & Assets.Scripts.Components.VennWire.VennWireColor.Blue) == Assets.Scripts.Components.VennWire.VennWireColor.Blue )
		{
			if ( (Color & Assets.Scripts.Components.VennWire.VennWireColor.White) == Assets.Scripts.Components.VennWire.VennWireColor.White )
			{
				WireBlueWhite.SetActive(!snipped);
				WireSnippedBlueWhite.SetActive(snipped);

				if ( snipped )
				{
					selectable.Highlight = WireSnippedBlueWhite.GetComponent<Highlightable>();
				}
				else
				{
					selectable.Highlight = WireBlueWhite.GetComponent<Highlightable>();
				}
			}
			else
			{
				WireBlue.SetActive(!snipped);
				WireSnippedBlue.SetActive(snipped);

				if ( snipped )
				{
					selectable.Highlight = WireSnippedBlue.GetComponent<Highlightable>();
				}
				else
				{
					selectable.Highlight = WireBlue.GetComponent<Highlightable>();
				}
			}
		}
		else
		{
			WireWhite.SetActive(!snipped);
			WireSnippedWhite.SetActive(snipped);

			if ( snipped )
			{
				selectable.Highlight = WireSnippedWhite.GetComponent<Highlightable>();
			}
			else
			{
				selectable.Highlight = WireWhite.GetComponent<Highlightable>();
			}
		}
	}

	protected Selectable selectable = null;

	protected bool isActivated = false;

	/// <summary>
	/// Set by RemoveUnneededColors and never cleared, so it blocks further color changes and a
	/// second pruning.
	/// </summary>
	protected bool hasColorBeenSet = false;

	protected bool snipped = false;

	public bool Snipped
	{
		get { return snipped; }
		// Only a change to true notifies the parent, with this wire's index. Setting it to false
		// changes the flag silently, and neither case updates the meshes.
		set
		{
			if ( value != snipped )
			{
				snipped = value;

				if ( snipped )
				{
					if ( ParentComponent != null )
					{
						ParentComponent.WireSnipped(WireIndex);
					}
				}
				else
				{
				}
			}
		}
	}

	/// <summary>
	/// Snips only once. The old highlight is turned off before the mesh swap and the interaction
	/// highlight is turned on after it, because RefreshModel replaces the selectable's highlight.
	/// The parent is told, and may pass or strike, before the snipped mesh appears.
	/// </summary>
	[ContextMenu("Snip")]
	public override void Interact()
	{
		base.Interact();

		if ( !Snipped )
		{
			GetComponent<Selectable>().Highlight.Off();
			Snipped = true;
			RefreshModel();
			GetComponent<Selectable>().Highlight.On(Highlightable.HighlightTypeEnum.Interaction);

			KTInputManager.Instance.AddInteractionPunch(transform.position, AbstractHapticUtil.HapticType.WireSnip);
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransformAndForget("snip", transform);
		}
	}
}
