/*
 * Drives demo recording or playback for a DemoProject. Awake sets the mission and bomb seed and
 * starts a coroutine that initializes the platform and DemoManager, then spawns the second screen
 * and the loading overlay. Start spawns the SceneManager, removes stray recorders and enters
 * InitialState. Every FixedUpdate retries binding each target by name, because the objects may
 * appear only later. It then advances CurrentTick, the clock that recorders store and playback
 * controllers read, and keeps the second screen mirroring the headset in VR.
 */
using UnityEngine;
using System.Collections.Generic;

using log4net;
using System.Collections;

using Assets.Scripts.Missions;
using Assets.Scripts.DemoRecorder;
using Assets.Scripts.Platform;

public class DemoRecorderManager : MonoBehaviour
{
	public enum DemoStateEnum
	{
		None,
		Recording,
		Playback,
	}

	public GameObject SceneManagerPrefab;
	public GameObject SecondScreenManagerPrefab;
	public GameObject LoadingOverlayPrefab;

	public DemoProject DemoProject;
	public DemoStateEnum InitialState;

	protected static log4net.ILog logger = LogManager.GetLogger(typeof(DemoRecorderManager));

	/// <summary>
	/// The shared tick clock. It counts without limit while recording and stops at the last
	/// recorded tick during playback.
	/// </summary>
	public int CurrentTick{ get; protected set; }

	protected Dictionary<string, GameObject> recorderGOs;
	/// <summary>
	/// True once a pass has found every target, after which recorder searches stop.
	/// </summary>
	protected bool allRecordersFound;

	protected Dictionary<string, GameObject> playbackControllerGOs;
	protected bool allPlaybackControllersFound;

	/// <summary>
	/// The longest recording's tick count, set on entering Playback and used to clamp CurrentTick.
	/// </summary>
	protected int numTicks;

	protected int updateCount;

	public SmoothingSettings SmoothingSettings;

	// Use this for initialization
	void Awake ()
	{
		if(DemoProject != null)
		{
			StartCoroutine(Initialize());

			// Gameplay loads the project's mission and seed, so playback runs against the same
			// bomb that was recorded.
			GameplayState.MissionToLoad = DemoProject.Mission.ID;
			GameplayState.BombSeedToUse = DemoProject.Seed;
		}
		else
		{
			Debug.LogError("No DemoProject set! Use the DemoEditorWindow to create one.");
		}
	}

	protected IEnumerator Initialize()
	{
		// Initialize DemoManager with the mission from the DemoProject
		AbstractPlatformUtil.Instance.Initialize();
		Assets.Scripts.DemoManager.Instance.Initialize();

		// Polls once per frame until DemoManager reports it is ready, and only then spawns the
		// objects that follow.
		while(!Assets.Scripts.DemoManager.Instance.Initialized)
		{
			yield return 0;
		}

		GameObject.Instantiate(SecondScreenManagerPrefab, Vector3.zero, Quaternion.identity);
		GameObject.Instantiate (LoadingOverlayPrefab, Vector3.zero, Quaternion.identity);
	}

	void Start()
	{
		GameObject.Instantiate(SceneManagerPrefab, Vector3.zero, Quaternion.identity);

		Assets.Scripts.VR.AbstractVRDevice.Instance.RecenterGameCamera();

		// DestroyImmediate removes the old recorders at once, so the lookups in EnterState in the
		// same frame add fresh ones instead of reusing them.
		RemoveAllRecorders();
		EnterState(InitialState);
	}

	protected void RemoveAllRecorders()
	{
		logger.Info("Removing all existing DemoRecorder objects from scene...");

		// Remove all DemoRecorders in the scene, just to make sure
		DemoRecorder[] recorders = FindObjectsOfType<DemoRecorder>();
		foreach (DemoRecorder r in recorders)
		{
			GameObject.DestroyImmediate (r);
		}
	}

	/// <summary>
	/// Updates existing controllers now; controllers added later take SmoothingSettings when they
	/// are created.
	/// </summary>
	public void SetSmoothing(SmoothingSettings settings)
	{
		SmoothingSettings = settings;

		// Reconfigure any playback controllers
		DemoPlaybackController[] playbackControllers = FindObjectsOfType<DemoPlaybackController>();
		foreach (DemoPlaybackController playbackController in playbackControllers)
		{
			playbackController.SmoothingSettings = SmoothingSettings;
		}
	}

	// Update is called once per frame
	public void FixedUpdate ()
	{
		// Binding runs before the increment, so a recorder found this step starts recording at the
		// current tick.
		UpdateTrackedObjects();

		// During playback the tick stops at numTicks minus 1, e.g. 500 ticks leave CurrentTick at
		// 499, the last valid index.
		if(InitialState == DemoStateEnum.Recording || CurrentTick < numTicks - 1)
			CurrentTick++;

		// Make sure the SecondScreenManager is still mirroring the HMD.
		// Sometimes, when SetupView gets reset, the mirrored window resizes.
		if(AbstractPlatformUtil.Instance.IsVRMode() && SecondScreenManager.Instance.CurrentMode != SecondScreenManager.SecondScreenModeEnum.MirroredVR)
		{
			Assets.Scripts.Settings.PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode = SecondScreenManager.SecondScreenModeEnum.MirroredVR;
			SecondScreenManager.Instance.SwitchMode(SecondScreenManager.SecondScreenModeEnum.MirroredVR);
		}
	}

	public void Update()
	{
		// Count how many updates we're averaging.
		updateCount++;
	}

	// Managing state
	public void EnterState(DemoStateEnum state)
	{
		logger.InfoFormat("Entering state {0}", state);

		switch(state)
		{
		case DemoStateEnum.Recording:
			// Refuses to record into a project that already holds data rather than replacing it.
			if(DemoProject != null && DemoProject.Data != null && DemoProject.Data.Length > 0)
			{
				// Do this so we don't overwrite existing recorded data.
				throw new System.Exception("Project contains recorded data! Clear this before attempting to record new data. This is for your own good to prevent accidental overwriting of data.");
			}

			recorderGOs = new Dictionary<string, GameObject>();
			allRecordersFound = false;
			UpdateTrackedObjects();
			break;
		case DemoStateEnum.Playback:
			playbackControllerGOs = new Dictionary<string, GameObject>();
			allPlaybackControllersFound = false;

			UpdateTrackedObjects();

			numTicks = DemoProject.GetNumTicks();
			break;
		}
	}

	/// <summary>
	/// Runs by InitialState. The all-found flag is set true up front and turned false by any target
	/// that is still missing, so the next FixedUpdate retries only the unbound names. While
	/// recording, each found recorder gets its target's DataType and starts at CurrentTick. During
	/// playback, each found controller receives the first data set with a matching DataType and is
	/// started.
	/// </summary>
	private void UpdateTrackedObjects()
	{
		switch(InitialState)
		{
		case DemoStateEnum.Recording:
			if(!allRecordersFound)
			{
				allRecordersFound = true;

				foreach(DemoProject.Target target in DemoProject.Targets)
				{
					string recorderName = target.ObjectName;

					if(!recorderGOs.ContainsKey(recorderName))
					{
						DemoRecorder r = FindObjectAndAddRecorder(recorderName);

						if(r != null)
						{
							recorderGOs.Add(recorderName, r.gameObject);

							r.Data.DataType = target.DataType;
							r.StartRecording(CurrentTick);
						}
						else
						{
							allRecordersFound = false;
						}
					}
				}
			}
			break;
		case DemoStateEnum.Playback:
			if(!allPlaybackControllersFound)
			{
				allPlaybackControllersFound = true;

				foreach(DemoProject.Target target in DemoProject.Targets)
				{
					string targetName = GetTargetName(target);

					if(!playbackControllerGOs.ContainsKey(targetName))
					{
						DemoPlaybackController pc = FindObjectAndAddPlaybackController(targetName);

						if(pc != null)
						{
							playbackControllerGOs.Add(targetName, pc.gameObject);

							// Assign demo data based on DemoRecorderData.DataType, not the name.
							bool found = false;
							// Data is matched by type, so the recorded object's name does not need
							// to match the playback target's name.
							foreach(DemoRecorderData data in DemoProject.Data)
							{
								if(data.DataType == target.DataType)
								{
									pc.Data = data;
									found = true;
									break;
								}
							}

							if(found)
							{
								pc.StartPlayback(this);
							}
							else
							{
								// The name is already in playbackControllerGOs, so this target is
								// not retried and its controller stays stopped.
								logger.ErrorFormat("Found object with name {0} but could not find RecorderData with matching DataType ({1})!", targetName, target.DataType);
							}

						}
						else
						{
							allPlaybackControllersFound = false;
						}
					}
				}
			}
			break;
		}
	}

	protected DemoRecorder FindObjectAndAddRecorder(string target)
	{
		// GameObject.Find looks up an active object by name and returns null when none matches,
		// which marks the target as missing.
		GameObject go = GameObject.Find(target);

		if(go != null)
		{
			DemoRecorder recorder = go.GetComponent<DemoRecorder>();

			if(recorder == null)
				recorder = go.AddComponent<DemoRecorder>();

			return recorder;
		}
		else
		{
			return null;
		}
	}

	protected DemoPlaybackController FindObjectAndAddPlaybackController(string target)
	{
		GameObject go = GameObject.Find(target);

		if(go != null)
		{
			DemoPlaybackController pc = go.GetComponent<DemoPlaybackController>();

			if(pc == null)
			{
				pc = go.AddComponent<DemoPlaybackController>();

				// Only a newly added controller receives the manager's smoothing; one already
				// present keeps its own settings.
				pc.SmoothingSettings = SmoothingSettings;
			}

			return pc;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Outside VR, HMD data is replayed onto the object named FixedCam; every other case uses the
	/// target's own name.
	/// </summary>
	protected string GetTargetName(DemoProject.Target target)
	{
		switch (target.DataType)
		{
		case DemoRecorderData.DataTypeEnum.HMD:

			// If we are not in VR, look for the fixed cam instead.
			if (!AbstractPlatformUtil.Instance.IsVRMode())
			{
				// The name of the target in the DemoProject needs to match that of the FixedCam in the scene.
				return "FixedCam";
			}
			else
			{
				return target.ObjectName;
			}
		}

		return target.ObjectName;
	}
}
