/*
 * An interactive wire that can take one of five colors, each with an intact and a snipped model.
 * SetColor may run once. It destroys the parent object of every other color's intact model, then
 * RefreshModel shows the intact or snipped model for the chosen color and points the Selectable's
 * highlight at it. Interact snips the wire only when Interactive is set and the wire is not yet
 * snipped. The Snipped setter notifies the parent component and OnSnippedEvent only on a change
 * from false to true.
 */
using UnityEngine;
using Assets.Scripts.Input;

public class SnippableWire : InteractiveObject
{
	public delegate void WireSnippedDel(SnippableWire wire);

    public bool Interactive = true;
	public WireSnippedDel OnSnippedEvent;
	public GameObject WireBlack;
	public GameObject WireBlue;
	public GameObject WireRed;
	public GameObject WireWhite;
	public GameObject WireYellow;
	public GameObject WireSnippedBlack;
	public GameObject WireSnippedBlue;
	public GameObject WireSnippedRed;
	public GameObject WireSnippedWhite;
	public GameObject WireSnippedYellow;
	protected Selectable selectable;
	public IWireParent ParentComponent;
	/// <summary>
	/// Passed to ParentComponent.WireSnipped so the parent can tell which wire was cut.
	/// </summary>
	public int WireIndex;
	protected bool snipped;
	protected BombGame.WireColor color;
	/// <summary>
	/// Guards SetColor: the other colors' objects are destroyed on the first call, so a second call
	/// could not restore them.
	/// </summary>
	protected bool hasColorBeenSet;

    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SnippableWire));
	
	public bool Snipped
	{
		get
		{
			return this.snipped;
		}
		set
		{
			// Assigning the current value does nothing. Setting false changes only the flag and
			// raises no notification.
			if (value != this.snipped)
			{
				this.snipped = value;
				if (this.snipped)
				{
					if (this.ParentComponent != null)
					{
						this.ParentComponent.WireSnipped(this.WireIndex);
					}
					if (this.OnSnippedEvent != null)
					{
						this.OnSnippedEvent(this);
					}
				}
			}
		}
	}
	
	public void SetRandomColor()
	{
		int colorCount = 5;
		// Random.value can return exactly 1, which gives 5 and is pulled back to 4. A value of
		// 0.55 gives 2.75, which truncates to 2. The index is cast straight to WireColor.
		int index = (int)(Random.value * (float)colorCount);
		if (index == colorCount)
		{
			index--;
		}
		this.SetColor((BombGame.WireColor)index);
	}
	
	public void SetColor(BombGame.WireColor newColor)
	{
		// A second call logs an error and leaves the wire unchanged.
		if (this.hasColorBeenSet)
		{
			logger.Error("Tried to set wire color, but color has already been set (and thus other colors have already been destroyed).");
			return;
		}
		this.color = newColor;
		if (this.color != BombGame.WireColor.black)
		{
			UnityEngine.Object.Destroy(WireBlack.transform.parent.gameObject); // We destroy the black object's parent, not the black object.
		}
		if (this.color != BombGame.WireColor.blue)
		{
			UnityEngine.Object.Destroy(WireBlue.transform.parent.gameObject);
		}
		if (this.color != BombGame.WireColor.red)
		{
			UnityEngine.Object.Destroy(this.WireRed.transform.parent.gameObject);
		}
		if (this.color != BombGame.WireColor.white)
		{
			UnityEngine.Object.Destroy(this.WireWhite.transform.parent.gameObject);
		}
		if (this.color != BombGame.WireColor.yellow)
		{
			UnityEngine.Object.Destroy(this.WireYellow.transform.parent.gameObject);
		}
		this.hasColorBeenSet = true;
		this.RefreshModel();
	}
	
	protected void RefreshModel()
	{
		// The Selectable is fetched on every refresh. A color outside the five cases leaves both
		// models and the highlight untouched.
		this.selectable = this.GetComponent<Selectable>();
		switch (this.color)
		{
		case BombGame.WireColor.black:
			this.WireBlack.SetActive(!this.snipped);
			this.WireSnippedBlack.SetActive(this.snipped);
			if (this.snipped)
			{
				this.selectable.Highlight = this.WireSnippedBlack.GetComponent<Highlightable>();
			}
			else
			{
				this.selectable.Highlight = this.WireBlack.GetComponent<Highlightable>();
			}
			break;
		case BombGame.WireColor.blue:
			this.WireBlue.SetActive(!this.snipped);
			this.WireSnippedBlue.SetActive(this.snipped);
			if (this.snipped)
			{
				this.selectable.Highlight = this.WireSnippedBlue.GetComponent<Highlightable>();
			}
			else
			{
				this.selectable.Highlight = this.WireBlue.GetComponent<Highlightable>();
			}
			break;
		case BombGame.WireColor.red:
			this.WireRed.SetActive(!this.snipped);
			this.WireSnippedRed.SetActive(this.snipped);
			if (this.snipped)
			{
				this.selectable.Highlight = this.WireSnippedRed.GetComponent<Highlightable>();
			}
			else
			{
				this.selectable.Highlight = this.WireRed.GetComponent<Highlightable>();
			}
			break;
		case BombGame.WireColor.white:
			this.WireWhite.SetActive(!this.snipped);
			this.WireSnippedWhite.SetActive(this.snipped);
			if (this.snipped)
			{
				this.selectable.Highlight = this.WireSnippedWhite.GetComponent<Highlightable>();
			}
			else
			{
				this.selectable.Highlight = this.WireWhite.GetComponent<Highlightable>();
			}
			break;
		case BombGame.WireColor.yellow:
			this.WireYellow.SetActive(!this.snipped);
			this.WireSnippedYellow.SetActive(this.snipped);
			if (this.snipped)
			{
				this.selectable.Highlight = this.WireSnippedYellow.GetComponent<Highlightable>();
			}
			else
			{
				this.selectable.Highlight = this.WireYellow.GetComponent<Highlightable>();
			}
			break;
		}
	}
	
	public BombGame.WireColor GetColor()
	{
		return this.color;
	}
	
	/// <summary>
	/// The context-menu entry lets the snip be triggered from the editor.
	/// </summary>
	[ContextMenu("Snip")]
	public override void Interact()
	{
        // The base interaction runs even when the wire is not interactive.
        base.Interact();
	    if (this.Interactive)
	    {
	        if (this.Snipped == false)
	        {
	            // The old highlight is switched off before RefreshModel moves Highlight to the
	            // snipped model, then the new target is lit. Without that order, the glow would
	            // stay on the deactivated intact model.
	            this.GetComponent<Selectable>().Highlight.Off();
	            this.Snipped = true;
	            this.RefreshModel();
	            this.GetComponent<Selectable>().Highlight.On(Highlightable.HighlightTypeEnum.Interaction);
	            // A haptic punch and a 3D "snip" sound that follows the wire's transform.
	            KTInputManager.Instance.AddInteractionPunch(this.transform.position, AbstractHapticUtil.HapticType.WireSnip, 1, 0.75f, 0.3f);
	            DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransformAndForget("snip", this.transform, 1f, null, 0f, null);
	        }
	    }
	}
}
