using System.Collections;
using Assets.Scripts.Mods.Screens;
using UnityEngine;

/// <summary>
/// The mod manager stage of the mod manager scene: shows its room and the mod manager screens,
/// loads the enabled mods when the player leaves, and then returns to the setup room by reloading
/// the main scene.
/// </summary>
public class ModManagerState : MonoBehaviour
{
	/// <summary>
	/// Instantiated once in Awake. It must have PlayerSpawnPosition set, and hold the MenuManager
	/// that shows the mod manager screens.
	/// </summary>
	public Room RoomPrefab;

	public float FadeInTime = 1f;

	public Room Room { get; protected set; }

	/// <summary>
	/// Set by the first exit, so that a second request (e.g. two buttons at once) starts nothing.
	/// </summary>
	protected bool isExiting;

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ModManagerState));

	protected void Awake()
	{
		Room = Instantiate(RoomPrefab, Vector3.zero, Quaternion.identity) as Room;
		Room.transform.parent = transform;
		Room.transform.localScale = Vector3.one;

		// Hidden until EnterState.
		Room.gameObject.SetActive(false);
	}

	public void EnterState()
	{
		logger.Info("Entered ModManagerState.");
		SceneManager.Instance.PlayerController.SetPosition(Room.PlayerSpawnPosition.position, true);
		Room.gameObject.SetActive(true);
	}

	/// <summary>
	/// Once the scene has faded in: the warning first, unless mods are already on (this session, or
	/// always by the player's setting, which then enables them as the warning's Enable would).
	/// </summary>
	public void EnterTransitionComplete()
	{
		bool modsEnabled = ModManager.Instance.AreModsEnabled();
		if (modsEnabled)
		{
			ModManager.Instance.EnableMods();
		}
		ModManagerScreenManager.Instance.OpenInitialScreen(modsEnabled);
	}

	/// <summary>
	/// Loads the enabled mods and unloads the disabled ones (nothing when mods are off), then shows
	/// where the manual is the first time mods were loaded, or else returns to the setup room.
	/// </summary>
	public void ExitToSetupState()
	{
		if (isExiting)
		{
			return;
		}
		isExiting = true;
		StartCoroutine(ExitToSetupStateRoutine());
	}

	protected IEnumerator ExitToSetupStateRoutine()
	{
		yield return StartCoroutine(ModManager.Instance.CheckAndLoadMods());

		if (ModManager.Instance.AreModsEnabled() && !ModManagerManualInstructionScreen.HasShownOnce)
		{
			ModManagerScreenManager.Instance.OpenModManualInstructionScreen();
		}
		else
		{
			Leave();
		}
	}

	/// <summary>
	/// Called from the manual screen's Continue button.
	/// </summary>
	public void ReturnToSetupState()
	{
		Leave();
	}

	protected void Leave()
	{
		if (SceneManager.Instance.CurrentState == SceneManager.State.Transitioning)
		{
			return;
		}
		logger.Info("Leaving ModManagerState for the setup room.");
		SceneManager.Instance.ReturnToSetupState();
	}
}
