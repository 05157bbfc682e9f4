/*
 * Keeps one loading overlay alive across scene loads; Enable and Disable fade the optional small
 * label, invoke the matching callback if one is set, and update IsVisible.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingOverlay : MonoBehaviour
{
	public static LoadingOverlay Instance { get; protected set; }
	public bool IsVisible { get; protected set; }

	public System.Action OnLoadingOverlayEnabled;
	public System.Action OnLoadingOverlayDisabled;

	public LoadingOverlayLabel NonVRSmallLoadingLabel;

	protected void Awake()
	{
		// The most recent Awake wins Instance.
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Enable()
	{
		if (NonVRSmallLoadingLabel != null)
		{
			NonVRSmallLoadingLabel.Enable();
		}

		// Callbacks run before IsVisible changes.
		if (OnLoadingOverlayEnabled != null)
		{
			OnLoadingOverlayEnabled();
		}
		IsVisible = true;
	}

	public void Disable()
	{
		if (NonVRSmallLoadingLabel != null)
		{
			NonVRSmallLoadingLabel.Disable();
		}

		if (OnLoadingOverlayDisabled != null)
		{
			OnLoadingOverlayDisabled();
		}
		IsVisible = false;
	}
}
