/*
 * Shows one workshop mod as a clickable browser entry with its title, vote counts, the user's own
 * vote and a preview image. SetData must run before RefreshUserVote or a click, since both read
 * the stored ModInfo. The preview is fetched asynchronously. The image stays black until the
 * download arrives and then fades to white.
 */
using System;
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WorkshopBrowserEntry : MonoBehaviour
{
	protected void Awake()
	{
		this.selectable = base.GetComponent<Selectable>();
		this.selectable.OnInteract += this.OnInteract;
	}

	private void OnDestroy()
	{
		// Cancelling tweens stops the fade delegate from writing to this entry's image after it is
		// destroyed.
		LeanTween.cancel(base.gameObject);
		this.PreviewImage.texture = null;
	}

	public void SetData(ModInfo modInfo)
	{
		this.modInfo = modInfo;
		this.Title.text = modInfo.Title;
		this.VoteUpCount.text = modInfo.SteamInfo.NumVotesUp.ToString();
		this.VoteDownCount.text = modInfo.SteamInfo.NumVotesDown.ToString();
		this.RefreshUserVote();
		this.PreviewImage.texture = null;
		this.PreviewImage.color = Color.black;
		// Cancelling any running fade before the new request keeps a fade started for a previous
		// mod from continuing on this entry.
		LeanTween.cancel(base.gameObject);
		SteamWorkshopRequestManager.Instance.GetPreviewTexture((PublishedFileId_t)modInfo.SteamInfo.PublishedFileID, modInfo.PreviewTextureURL, new Action<Texture2D, string>(this.OnPreviewTextureDownloaded));
	}

	public void RefreshUserVote()
	{
		// The vote is refreshed only when the request manager's cache holds this mod; otherwise
		// the current materials stay.
		if (SteamWorkshopRequestManager.Instance.ModInfoCache.ContainsKey((PublishedFileId_t)modInfo.SteamInfo.PublishedFileID))
		{
			this.modInfo.SteamInfo.VoteStatus = SteamWorkshopRequestManager.Instance.ModInfoCache[(PublishedFileId_t)modInfo.SteamInfo.PublishedFileID].SteamInfo.VoteStatus;
			switch (this.modInfo.SteamInfo.VoteStatus)
			{
				case SteamWorkshopInfo.VoteStatusEnum.NotVoted:
					this.VoteUpImage.material = this.VoteUpMaterial;
					this.VoteDownImage.material = this.VoteDownMaterial;
					break;
				case SteamWorkshopInfo.VoteStatusEnum.VotedUp:
					this.VoteUpImage.material = this.VoteUpMaterialGreen;
					this.VoteDownImage.material = this.VoteDownMaterial;
					break;
				case SteamWorkshopInfo.VoteStatusEnum.VotedDown:
					this.VoteUpImage.material = this.VoteUpMaterial;
					this.VoteDownImage.material = this.VoteDownMaterialRed;
					break;
			}
		}
	}

	private void OnPreviewTextureDownloaded(Texture2D texture, string previewURL)
	{
		// Unity's null check drops callbacks that arrive for a destroyed entry, and the URL
		// comparison drops a download for a mod this entry no longer shows.
		if (this != null && modInfo != null && previewURL == modInfo.PreviewTextureURL)
		{
			LeanTween.value(base.gameObject, delegate(Color f)
			{
				this.PreviewImage.color = f;
			}, this.PreviewImage.color, Color.white, 0.15f);
			SteamWorkshopUtil.SetPreviewImagePreservingAspectRatio(this.PreviewImage, texture);
		}
	}

	protected bool OnInteract()
	{
		ModManagerScreenManager.Instance.OpenModDetailScreen(this.modInfo);
		return false;
	}

	public TextMeshProUGUI Title;
	public TextMeshProUGUI VoteUpCount;
	public RawImage VoteUpImage;
	public Material VoteUpMaterial;
	public Material VoteUpMaterialGreen;
	public TextMeshProUGUI VoteDownCount;
	public RawImage VoteDownImage;
	public Material VoteDownMaterial;
	public Material VoteDownMaterialRed;
	public RawImage PreviewImage;
	protected ModInfo modInfo;
	protected Selectable selectable;
}
