/*
 * Helpers for the workshop browser screens that turn Steam vote counts, timestamps, description
 * markup and EResult codes into displayable values, size preview images, and decide whether a
 * batch of Steam call results counts as success. CheckEResults can open the error screen using
 * ERROR_TERM. TagTermMap pairs workshop tag names with localization term keys.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Assets.Scripts.Mods.Screens;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Mods.Screens
{
	public class SteamWorkshopUtil
	{
		public static string CalculateRating(int numUp, int numDown, float rating)
		{
			int totalVotes = numUp + numDown;
			// Fewer than 25 total votes shows no rating; otherwise the score is scaled to five and
			// rounded up, so a rating of 0.62 gives 3.1 and becomes "4 stars".
			if (totalVotes >= 25)
			{
				return string.Format("{0} stars", Mathf.CeilToInt(rating * 5f));
			}
			return "Not Enough Votes";
		}
		
		public static DateTime ConvertUnixTimeStamp(int unixTimeStamp)
		{
			// Unix timestamp is seconds past epoch
			DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0);
			dtDateTime = dtDateTime.AddSeconds(unixTimeStamp);
			return dtDateTime;
		}
		
		public static bool IsFavorited(PublishedFileId_t fileID)
		{
			return SteamWorkshopRequestManager.Instance.IsFavorited(fileID);
		}
		
		public static string ConvertSteamTags(string text)
		{
			if (!string.IsNullOrEmpty(text))
			{
				// Known tags become TextMeshPro rich-text tags first, and the final pass then
				// deletes every other bracketed sequence, so it must stay last; "[b]Hi[/b][url=x]"
				// becomes "<b>Hi</b>".
				text = Regex.Replace(text, "\\[h1\\]", "<size=130%>");
				text = Regex.Replace(text, "\\[/h1\\]", "<size=100%>");
				
				text = Regex.Replace(text, "\\[u\\]", "<u>");
				text = Regex.Replace(text, "\\[/u\\]", "</u>");
				
				text = Regex.Replace(text, "\\[i\\]", "<i>");
				text = Regex.Replace(text, "\\[/i\\]", "</i>");
				
				text = Regex.Replace(text, "\\[b\\]", "<b>");
				text = Regex.Replace(text, "\\[/b\\]", "</b>");
				
				// Strip any remaining tags.
				text = Regex.Replace(text, "\\[[^]]*\\]", string.Empty);
			}
			return text;
		}
		
		public static void SetPreviewImagePreservingAspectRatio(RawImage destination, Texture2D texture)
		{
			if (destination != null)
			{
				destination.texture = texture;
				// The height check avoids dividing by zero, and the destination is expected to
				// carry an AspectRatioFitter; a 1920x1080 texture gives a ratio of about 1.78.
				if (destination.texture != null && destination.texture.height > 0)
				{
					destination.GetComponent<AspectRatioFitter>().aspectRatio = (float)destination.texture.width / (float)destination.texture.height;
				}
			}
		}
		
		public static string EResultToString(EResult result)
		{
			string s = result.ToString();
			// Removes the 9-character k_EResult prefix, so k_EResultOK becomes "OK"; a name of 9
			// characters or fewer, such as an undefined numeric value, yields an empty string.
			if (s.Length > 9)
			{
				return s.Substring(9);
			}
			return string.Empty;
		}

		public static bool CheckEResults(List<EResult> results, CheckType strictChecking, ErrorScreen shouldShowErrorScreen)
		{
			bool ret = true;
			bool strict = SteamWorkshopUtil.CheckType.STRICT.Equals(strictChecking);
			bool showError = SteamWorkshopUtil.ErrorScreen.SHOW_ERROR_SCREEN.Equals(shouldShowErrorScreen);
			// The loop stops at the first failure, so at most one error screen opens per call; an
			// empty list returns true, and a null list throws when enumerated.
			foreach (EResult r in results)
			{
				if (strict)
				{
					if( r != EResult.k_EResultOK)
					{
						if(showError)
						{
							ModManagerScreenManager.Instance.OpenErrorScreen(SteamWorkshopUtil.ERROR_TERM, r);
						}
						ret = false;
						break;
					}
				}
				else
				{
					// Non-strict mode also accepts AccessDenied and FileNotFound.
					if(r != EResult.k_EResultOK && r != EResult.k_EResultAccessDenied && r != EResult.k_EResultFileNotFound)
					{
						if(showError)
						{
							ModManagerScreenManager.Instance.OpenErrorScreen(SteamWorkshopUtil.ERROR_TERM, r);
						}
						ret = false;
						break;
					}
				}
			}
			return ret;
		}
		
		public static Dictionary<string, string> TagTermMap = new Dictionary<string, string>
		{
			{"Regular Module", "ModManager/label_tagRegularModule"},
			{"Needy Module", "ModManager/label_tagNeedyModule"},
			{"Missions", "ModManager/label_tagMissions"},
			{"Setup Room", "ModManager/label_tagSetupRoom"},
			{"Gameplay Room", "ModManager/label_tagGameplayRoom"},
			{"Audio", "ModManager/label_tagAudio"},
			{"Bomb Casing", "ModManager/label_tagBombCasing"},
			{"Widget", "ModManager/label_tagWidget"},
			{"Other", "ModManager/label_tagOther"}
		};

		public static string ERROR_TERM = "ModManager/error_communicatingWithSteamWorkshop";
		public enum CheckType
		{
			STRICT,
			NOT_STRICT
		}
		public enum ErrorScreen
		{
			SHOW_ERROR_SCREEN,
			NO_ERROR_SCREEN
		}
	}
}
