using Assets.Scripts.Platform;
using BombGame;
using UnityEngine;

public class ControlsPoster : MonoBehaviour
{
	public TMPro.TextMeshPro ManualText;
	public TMPro.TextMeshPro ManualTextNoURL;

	void Awake()
	{
		Setup(AbstractPlatformUtil.Instance.RequiresBombManualWebsiteOnWallPoster(), AbstractPlatformUtil.Instance.IsVRMode(), AbstractPlatformUtil.Instance.RequiresBombManualWebsiteInVR());
	}

	/// <summary>
	/// Setups this control posters, to show the website URL or not.
	/// </summary>
	/// <param name="showWallPosterURL">True to show the website url (like on standalone builds), false to not (steam homepage is in the steam UI).</param>
	/// <param name="isVRMode">True if we're playing in VR mode.</param>
	/// <param name="requiresURLInVR">True if the URL has to be shown in VR mode as well.</param>
	public void Setup(bool showWallPosterURL, bool isVRMode, bool requiresURLInVR)
	{
		// The URL text shows only when the platform requires it and, in VR, only if VR requires it
		// too. ManualTextNoURL shows only when the URL text is hidden.
		if (!showWallPosterURL || (isVRMode && !requiresURLInVR))
		{
			ManualText.gameObject.SetActive(false);
			ManualTextNoURL.gameObject.SetActive(true);
		}
		else
		{
			ManualText.gameObject.SetActive(true);
			ManualTextNoURL.gameObject.SetActive(false);
		}
	}
}
