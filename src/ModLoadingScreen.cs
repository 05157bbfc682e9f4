/*
 * Shows progress while mods are loaded or disabled, updated by the mod manager's loading status
 * event. On entering, the screen subscribes to the event before asking the mod manager state to go
 * to setup, so any status raised during that call reaches UpdateText. OnEnable hides all texts
 * until the first status arrives, and OnDestroy removes the handler.
 */
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using UnityEngine;

public class ModLoadingScreen : MenuScreen
{
	public TMPro.TextMeshProUGUI LoadingText;
	public TMPro.TextMeshProUGUI ModNameText;
	public TMPro.TextMeshProUGUI FilePathText;
	public TMPro.TextMeshProUGUI RestartWarningText;

	public override void EnterScreenComplete()
	{
		base.EnterScreenComplete();
		ModManager.Instance.OnLoadingStatusChange += UpdateText;
		RestartWarningText.gameObject.SetActive(false);

		SceneManager.Instance.ModManagerState.ExitToSetupState();
	}

	/// <summary>
	/// Hides every text on enable, so nothing from an earlier visit shows before the first status
	/// update.
	/// </summary>
	public void OnEnable()
	{
		LoadingText.gameObject.SetActive(false);
		ModNameText.gameObject.SetActive(false);
		FilePathText.gameObject.SetActive(false);
		RestartWarningText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Removes the handler so ModManager no longer calls into a destroyed screen.
	/// </summary>
	public void OnDestroy()
	{
		ModManager.Instance.OnLoadingStatusChange -= UpdateText;
	}

	/// <summary>
	/// Loading and Disabling fill CURRENT_NUM and TOTAL_NUM, for example 3 of 10. LoadComplete and
	/// BuildingManual set only a term. Any other state keeps the previous text.
	/// </summary>
	public void UpdateText(ModManager.LoadingStatus status)
	{
		RestartWarningText.gameObject.SetActive(ModManager.Instance.HaveModsEverBeenUnloaded);
		LoadingText.gameObject.SetActive(true);
		switch (status.CurrentState)
		{
			case ModManager.LoadingStatus.State.Loading:
				if (status.CurrentModType == ModInfo.ModSourceEnum.Local)
				{
					Localization.SetTerm("ModManager/status_loadingLocalMods", LoadingText.gameObject);
				}
				else
				{
					Localization.SetTerm("ModManager/status_loadingSteamMods", LoadingText.gameObject);
				}
				Localization.SetParameter("CURRENT_NUM", status.CurrentItemNum.ToString(), LoadingText.gameObject);
				Localization.SetParameter("TOTAL_NUM", status.TotalItemNum.ToString(), LoadingText.gameObject);
				break;
			case ModManager.LoadingStatus.State.Disabling:
				Localization.SetTerm("ModManager/status_disablingMods", LoadingText.gameObject);
				Localization.SetParameter("CURRENT_NUM", status.CurrentItemNum.ToString(), LoadingText.gameObject);
				Localization.SetParameter("TOTAL_NUM", status.TotalItemNum.ToString(), LoadingText.gameObject);
				break;
			case ModManager.LoadingStatus.State.LoadComplete:
				Localization.SetTerm("ModManager/status_modLoadingComplete", LoadingText.gameObject);
				break;
			case ModManager.LoadingStatus.State.BuildingManual:
				Localization.SetTerm("ModManager/status_buildingManual", LoadingText.gameObject);
				break;
		}

		// A null or empty mod name or file name hides that line, so a finished stage does not show
		// a stale name.
		if (string.IsNullOrEmpty(status.CurrentModName))
		{
			ModNameText.gameObject.SetActive(false);
		}
		else
		{
			ModNameText.gameObject.SetActive(true);
			ModNameText.text = status.CurrentModName;
		}

		if (string.IsNullOrEmpty(status.CurrentFileName))
		{
			FilePathText.gameObject.SetActive(false);
		}
		else
		{
			FilePathText.gameObject.SetActive(true);
			FilePathText.text = status.CurrentFileName;
		}
	}
}
