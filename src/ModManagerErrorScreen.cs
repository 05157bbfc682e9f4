/*
 * Shows a localized error message with an optional code, and closes when Back is pressed or
 * cancelled. Back is the only selectable control.
 */
using Assets.Scripts.Mods.Screens;
using UnityEngine;
using UnityEngine.UI;

public class ModManagerErrorScreen : MenuScreen
{
	public TMPro.TextMeshProUGUI ErrorText;
	public TMPro.TextMeshProUGUI ErrorCode;
	public Selectable BackButton;

	protected override void Awake()
	{
		base.Awake();
		BackButton.OnInteract += HandleBack;
		BackButton.OnCancel += HandleBack;
	}

	public override void SetupSelection()
	{
		base.SetupSelection();
		Selectable selectable = GetComponent<Selectable>();
		selectable.Children = new Selectable[] { BackButton };
		selectable.Init();
		KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
		KTInputManager.Instance.SelectRootDefault();
	}

	/// <summary>
	/// A null or empty error code leaves the code text blank, so a code from an earlier error is
	/// not kept.
	/// </summary>
	public void SetData(string errorTerm, string errorCode)
	{
		Localization.SetTerm(errorTerm, ErrorText.gameObject);
		if (!string.IsNullOrEmpty(errorCode))
		{
			ErrorCode.text = errorCode;
		}
		else
		{
			ErrorCode.text = string.Empty;
		}
	}

	protected bool HandleBack()
	{
		ParentMenuManager.PopScreen(null);
		return false;
	}
}
