using UnityEngine;

/// <summary>
/// The game's selectable for a KMSelectable on a mod object: it takes the proxy's layout and passes
/// every selection event on to the proxy's handlers, read when the event happens so that handlers
/// the mod sets later are called too.
/// </summary>
public class ModSelectable : Selectable
{
	/// <summary>
	/// Not serialized, so that a copy of a mod object hooks its own proxy.
	/// </summary>
	private bool isForwarding;

	/// <summary>
	/// Every copy of a mod object takes its proxy's layout as it wakes; the copy's other
	/// ModSelectables already exist then.
	/// </summary>
	protected void Awake()
	{
		CopySettingsFromProxy();
	}

	/// <summary>
	/// Copies the proxy's parent, children, highlight and options, and hooks the proxy's handlers
	/// once. The children's own ModSelectables must exist by then; they are all added when the mod's
	/// bundle loads.
	/// </summary>
	public void CopySettingsFromProxy()
	{
		KMSelectable proxy = GetComponent<KMSelectable>();
		if (proxy == null)
		{
			return;
		}

		// A proxy without a parent leaves the parent that the game has given, e.g. the bomb face.
		if (proxy.Parent != null)
		{
			Parent = proxy.Parent.GetComponent<Selectable>();
		}

		if (proxy.Children != null)
		{
			Children = new Selectable[proxy.Children.Length];
			for (int i = 0; i < proxy.Children.Length; i++)
			{
				Children[i] = proxy.Children[i] != null ? proxy.Children[i].GetComponent<Selectable>() : null;
			}
		}
		else
		{
			Children = new Selectable[0];
		}

		ChildRowLength = proxy.ChildRowLength;
		DefaultSelectableIndex = proxy.DefaultSelectableIndex;
		Highlight = proxy.Highlight != null ? proxy.Highlight.GetComponent<Highlightable>() : null;
		IsPassThrough = proxy.IsPassThrough;
		ForceSelectionHighlight = proxy.ForceSelectionHighlight;
		ForceInteractionHighlight = proxy.ForceInteractionHighlight;
		AllowSelectionWrapX = proxy.AllowSelectionWrapX;
		AllowSelectionWrapY = proxy.AllowSelectionWrapY;

		ForwardEventsToProxy();
	}

	public override void OnInteractEnded()
	{
		base.OnInteractEnded();

		KMSelectable proxy = GetComponent<KMSelectable>();
		if (proxy.OnInteractEnded != null)
		{
			proxy.OnInteractEnded();
		}
	}

	protected void ForwardEventsToProxy()
	{
		KMSelectable proxy = GetComponent<KMSelectable>();
		if (proxy == null || isForwarding)
		{
			return;
		}
		isForwarding = true;

		OnInteract += delegate
		{
			return proxy.OnInteract == null || proxy.OnInteract();
		};
		OnCancel += delegate
		{
			return proxy.OnCancel == null || proxy.OnCancel();
		};
		OnSelect += delegate
		{
			if (proxy.OnSelect != null)
			{
				proxy.OnSelect();
			}
		};
		OnDeselect += delegate(Selectable newSelectable)
		{
			if (proxy.OnDeselect != null)
			{
				proxy.OnDeselect();
			}
		};
		OnHighlight += delegate
		{
			if (proxy.OnHighlight != null)
			{
				proxy.OnHighlight();
			}
		};
		OnHighlightEnded += delegate
		{
			if (proxy.OnHighlightEnded != null)
			{
				proxy.OnHighlightEnded();
			}
		};
		OnFocus += delegate
		{
			if (proxy.OnFocus != null)
			{
				proxy.OnFocus();
			}
		};
		OnDefocus += delegate
		{
			if (proxy.OnDefocus != null)
			{
				proxy.OnDefocus();
			}
		};
		OnLeft += delegate
		{
			if (proxy.OnLeft != null)
			{
				proxy.OnLeft();
			}
		};
		OnRight += delegate
		{
			if (proxy.OnRight != null)
			{
				proxy.OnRight();
			}
		};
	}
}
