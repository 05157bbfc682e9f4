using Assets.Scripts.Records;
using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// Entry point for the post game results / demo end scene.
/// </summary>
public class PostGameState : MonoBehaviour
{
	/// <summary>
	/// Instantiated once in Awake. The prefab must carry a PostGameRoom with PlayerSpawnPosition
	/// set, because EnterState reads it.
	/// </summary>
	public PostGameRoom RoomPrefab;

	protected PostGameRoom roomGO;
	/// <summary>
	/// Set by the first Retry or Restart that goes ahead. Later dismissals are then ignored, so
	/// only one scene change ever starts.
	/// </summary>
	protected bool isExiting;

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(PostGameState));

	public PostGameRoom Room { get; protected set; }

	/// <summary>
	/// Called when the PostGameState is loaded.
	/// </summary>
	protected void Awake()
	{
		roomGO = Instantiate(RoomPrefab, Vector3.zero, Quaternion.identity) as PostGameRoom;
		// Parenting keeps the world transform, so the scale is reset to one under this state
		// object.
		roomGO.transform.parent = transform;
		roomGO.transform.localScale = Vector3.one;

		// Start inactive, to prevent everything running in parallel and using resources
		roomGO.gameObject.SetActive(false);

		Room = roomGO;
	}

	/// <summary>
	/// Enter the post-game state.
	/// @param success - Whether the defuser succeeded in disarming the bomb.
	/// </summary>
	public void EnterState(bool success)
	{
		logger.Info("Entered PostGameState.");
		// Round records are finalized before the result page is shown.
		Assets.Scripts.Records.RecordManager.Instance.FinalizeRound();

		// Get the spawner, so that we can place the player in the right place
		PostGameRoom postgameSpawner = roomGO.GetComponent<PostGameRoom>();

		// Show the room
		roomGO.gameObject.SetActive(true);

		// Move the player to the starting position
		SceneManager.Instance.PlayerController.SetPosition(postgameSpawner.PlayerSpawnPosition.position);

		// Play the post-game sounds
		if (success)
		{
			MusicManager.Instance.PlayPostGameWinMusic();
		}
		else
		{
			MusicManager.Instance.PlayPostGameLoseMusic();
		}

		// Any action other than Retry restarts, including values this switch does not list.
		roomGO.ShowResult((ResultPage.UserAction action) =>
		{
			switch (action)
			{
					case ResultPage.UserAction.Retry:
						Retry();
						break;
					
					case ResultPage.UserAction.Continue:
					default:
						Restart();
						break;
			}
		});

		// Always make sure no sound getting left behind
		MasterAudio.UnmuteEverything();
	}

	/// <summary>
	/// Restart the scene.
	/// </summary>
	protected bool Restart()
	{
		// The fade runs before the isExiting check, so it repeats on every dismissal, even ignored
		// ones.
		MusicManager.Instance.FadeToVolume(0f, 0.5f);

		if (!this.isExiting)
		{
			if (Assets.Scripts.DemoManager.Instance.Settings.ShowRestartDemoLabels)
			{
				logger.Info("Results screen bomb binder dismissed (Restart Demo). Restarting...");
				this.isExiting = true;
				// In demo mode the result of RestartDemo is returned as is, and the normal
				// fade-out path is skipped.
				return Assets.Scripts.DossierMenu.CommonMenuUtil.RestartDemo();
			}

			logger.Info("Results screen bomb binder dismissed (continue). Restarting...");
			// The next team's turn comes once the result is dismissed, as the skipped post-game does.
			if (Assets.Scripts.Tournaments.TournamentManager.Instance.IsRunningTournament())
			{
				Assets.Scripts.Tournaments.TournamentManager.Instance.CurrentTournament.StartNextTurn();
			}

			float loadDelay = 0.5f;
			LoadingOverlay.Instance.Enable();
			SceneManager.Instance.FadeOutAndRestart(0.5f, 0f, loadDelay);

			this.isExiting = true;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Retry same bomb.
	/// </summary>
	protected bool Retry()
	{
		MusicManager.Instance.FadeToVolume(0f, 0.5f);

		if (!this.isExiting)
		{
			logger.Info("Results screen bomb binder dismissed (retry). Retrying same mission...");
			SceneManager.Instance.EnterGameplayState(true);
			this.isExiting = true;
			return true;
		}

		return false;
	}
}
