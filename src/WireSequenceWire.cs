using Assets.Scripts.Input;
using UnityEngine;

/// <summary>
/// A wire on a wire sequence page. Cutting it tells the page through OnSnippedEvent.
/// </summary>
public class WireSequenceWire : InteractiveObject
{
	public delegate void WireSnippedEvent(WireSequenceWire wire);

	public WireSnippedEvent OnSnippedEvent;

	public GameObject WireWhole;

	public GameObject WireSnipped;

	[SerializeField]
	protected BombGame.WireColor color;

	protected bool snipped;

	/// <summary>
	/// Setting it true for the first time tells OnSnippedEvent.
	/// </summary>
	public bool Snipped
	{
		get
		{
			return snipped;
		}
		set
		{
			if (value != snipped)
			{
				snipped = value;
				RefreshModel();
				if (snipped && OnSnippedEvent != null)
				{
					OnSnippedEvent(this);
				}
			}
		}
	}

	/// <summary>
	/// Tints the wire's renderers (those with a material) in the colour.
	/// </summary>
	public void SetColor(BombGame.WireColor newColor)
	{
		color = newColor;
		UnityEngine.Color tint = GetTint(newColor);
		foreach (Renderer wireRenderer in GetComponentsInChildren<Renderer>(true))
		{
			if (wireRenderer.sharedMaterial != null)
			{
				wireRenderer.material.color = tint;
			}
		}
		RefreshModel();
	}

	protected static UnityEngine.Color GetTint(BombGame.WireColor wireColor)
	{
		switch (wireColor)
		{
		case BombGame.WireColor.red:
			return UnityEngine.Color.red;
		case BombGame.WireColor.blue:
			return UnityEngine.Color.blue;
		case BombGame.WireColor.yellow:
			return UnityEngine.Color.yellow;
		case BombGame.WireColor.white:
			return UnityEngine.Color.white;
		default:
			return UnityEngine.Color.black;
		}
	}

	protected void RefreshModel()
	{
		WireWhole.SetActive(!snipped);
		WireSnipped.SetActive(snipped);
	}

	[ContextMenu("Snip")]
	public override void Interact()
	{
		base.Interact();
		if (!Snipped)
		{
			Snipped = true;
			KTInputManager.Instance.AddInteractionPunch(transform.position, AbstractHapticUtil.HapticType.WireSnip, 1f, 0.75f, 0.3f);
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DFollowTransformAndForget("snip", transform);
		}
	}
}
