/*
 * Forwards each interaction on this object's Selectable to the parent browser screen, passing
 * itself so its TagStrings and FavoritesOnly travel along.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using System.Collections.Generic;

public class SteamWorkshopBrowserTagButton : MonoBehaviour
{
	public TextMeshProUGUI Label;
	public List<string> TagStrings;
	
	public SteamWorkshopBrowserScreen Parent;
	public bool FavoritesOnly;

	private void Awake()
	{
		GetComponent<Selectable>().OnInteract += OnInteract;
	}

	protected bool OnInteract()
	{
		// Without a Parent the press is ignored.
		if (Parent != null)
		{
			Parent.OnTagButtonPressed(this);
		}
        return false;
	}
}
