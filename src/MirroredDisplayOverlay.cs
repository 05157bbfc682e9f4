using System.Collections;
using UnityEngine;
using Assets.Scripts.VR;

/// <summary>
/// Produces 2D UI overlays for spectators /Things to note: static overlays
/// should stay within the central 16:9 visible region in 4:3, and likewise
/// non-static overlay components should be parented to the MirroredDisplay
/// gameObject or child
/// </summary>
public class MirroredDisplayOverlay : MonoBehaviour
{
	/// <summary>
	/// Spectator overlay that shows either the bomb timer or the scoreboard, never both, plus a
	/// timed warning.
	/// </summary>
	public MirrorOverlayScoreboard ScoreboardOverlayPrefab;
	public MirrorOverlayBombTimer BombTimerOverlay;

	public PulseChildOpacity SpectatorWarning;
	protected float spectatorWarningDisplayTime = 5;    //How long to display

	public MirrorOverlayScoreboard ScoreboardOverlay { get; protected set; }

	void Awake()
	{
		//instantiate scoreboard overlay at the proper distance
		ScoreboardOverlay = Instantiate(ScoreboardOverlayPrefab);
		ScoreboardOverlay.transform.SetParent(transform);

		SpectatorWarning.gameObject.SetActive(false);

		BombTimerOverlay.gameObject.SetActive(false);
		ScoreboardOverlay.gameObject.SetActive(false);

		// The timer is the default view until EnableScoreboard is called.
		EnableTimer();
	}

	public void EnableScoreboard()
	{
		BombTimerOverlay.gameObject.SetActive(false);
		ScoreboardOverlay.gameObject.SetActive(true);
	}

	public void EnableTimer()
	{
		BombTimerOverlay.gameObject.SetActive(true);
		ScoreboardOverlay.gameObject.SetActive(false);
	}

	public void ShowSpecatorWarning()
	{
		if (AbstractVRDevice.Instance.IsMirrorDisplay())
		{
			// The warning only appears when the VR device mirrors to a display.
			StartCoroutine(ShowSpectatorWarningRoutine());
		}
	}

	protected IEnumerator ShowSpectatorWarningRoutine()
	{
		SpectatorWarning.gameObject.SetActive(true);

		SpectatorWarning.Opacity = 0.0f;
		SpectatorWarning.SetAnimation(PulseChildOpacity.AnimationState.FadeIn);

		yield return new WaitForSeconds(spectatorWarningDisplayTime);
		SpectatorWarning.SetAnimation(PulseChildOpacity.AnimationState.FadeOutAndStop);

		// Waits for the fade-out to finish before deactivating, so the fade is seen.
		yield return new WaitForSeconds(SpectatorWarning.AnimationTime);
		SpectatorWarning.gameObject.SetActive(false);
	}
}
