/*
 * Loads Workshop data before the mod manager opens. When the Steam services are active and Steam
 * is initialized, it fills the request manager's cache and waits for the result; otherwise it
 * finishes at once. On success it reports completion and opens the main menu after one second. On
 * failure it shows the error term and opens the main menu anyway after two seconds.
 */
using Assets.Scripts.Mods.Screens;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class ModManagerLoadingScreen : MenuScreen
{
	public TMPro.TextMeshProUGUI LoadingText;

	public override void EnterScreenComplete()
	{
		base.EnterScreenComplete();
		UpdateText("ModManager/status_loadingModInformation");

		if (Assets.Scripts.Services.AbstractServices.Instance is Assets.Scripts.Services.Steam.ServicesSteam && SteamManager.Initialized)
		{
			SteamWorkshopRequestManager.Instance.PopulateCache(OnSteamPopulateCacheComplete);
			UpdateText("ModManager/status_fetchingModInformation");
		}
		else
		{
			LoadComplete();
		}
	}

	/// <summary>
	/// Checks the results without opening the error screen, and shows the error in the loading text
	/// instead.
	/// </summary>
	protected void OnSteamPopulateCacheComplete(List<EResult> results)
	{
		if (SteamWorkshopUtil.CheckEResults(results, SteamWorkshopUtil.CheckType.NOT_STRICT, SteamWorkshopUtil.ErrorScreen.NO_ERROR_SCREEN))
		{
			LoadComplete();
		}
		else
		{
			UpdateText(SteamWorkshopUtil.ERROR_TERM);
			StartCoroutine(ExitScreen(2f));
		}
	}

	protected void LoadComplete()
	{
		UpdateText("ModManager/status_modManagerLoadComplete");
		StartCoroutine(ExitScreen(1f));
	}

	/// <summary>
	/// Waits the given seconds, then opens the main menu, so the final message stays visible.
	/// </summary>
	protected IEnumerator ExitScreen(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		ModManagerScreenManager.Instance.OpenMainMenuScreen();
	}

	public void OnDestroy()
	{
	}

	public void UpdateText(string term)
	{
		Localization.SetTerm(term, LoadingText.gameObject);
	}
}
