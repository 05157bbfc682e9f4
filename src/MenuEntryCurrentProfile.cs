/*
 * Dossier row showing the current user's name and picture with a change-profile button. It listens
 * to UserManager's static user events from Awake until OnDestroy and refreshes itself on each one.
 */
using Assets.Scripts.UserManagement;


using System.Collections.Generic;

using TMPro;

using UnityEngine;

public class MenuEntryCurrentProfile : MenuEntry
{
	public MenuEntry ChangeProfileEntry;
	public TextMeshPro ProfileName;
	public MeshRenderer ProfilePic;
	private void Awake()
	{
		UserManager.OnUserChanged += HandleChangeUser;
		UserManager.OnUserPropertiesChanged += HandleChangeUser;
		if (UserManager.Instance != null)
		{
			HandleChangeUser(UserManager.Instance.CurrentUser);
		}
		else
		{
			HandleChangeUser(user: null);
		}
	}

	private void OnDestroy()
	{
		UserManager.OnUserChanged -= HandleChangeUser;
		UserManager.OnUserPropertiesChanged -= HandleChangeUser;
	}

	/// <summary>
	/// A null user clears the name and texture and deactivates the whole row. Any non-null user
	/// reactivates it.
	/// </summary>
	public void HandleChangeUser(User user)
	{
		if (user == null)
		{
			ProfileName.text = string.Empty;
			ProfilePic.material.mainTexture = null;
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
			ProfileName.text = user.Name;
			// The picture object is shown only when the user has a picture. With no picture, the
			// texture is cleared and the picture object is hidden.
			if (user.ProfilePic != null)
			{
				ProfilePic.gameObject.SetActive(true);
				ProfilePic.material.mainTexture = user.ProfilePic;
			}
			else
			{
				ProfilePic.material.mainTexture = null;
				ProfilePic.gameObject.SetActive(false);
			}
		}
	}
 
	/// <summary>
	/// Only the change-profile button is navigable in this row.
	/// </summary>
	public override List<Selectable> GetSelectables()
	{
		List<Selectable> list = new List<Selectable>();
		list.Add(ChangeProfileEntry);
		return list;
	}

	/// <summary>
	/// Fixed height that PositionEntries uses to stack this row.
	/// </summary>
	public override float GetHeight()
	{
		return 0.055f;
	}
}
