/*
 * Brings up the game's global services for a standalone test scene, then readies missions, camera
 * rigs and selectables for motion control. Awake sets the physics step and starts Initialize, a
 * coroutine that starts each manager in a fixed order and waits frame by frame for those reporting
 * Initialized. Unity calls Start without waiting for that coroutine, so Start defers itself
 * through startPending and the coroutine calls it when setup is done.
 */
using System.Collections;
using Assets.Scripts;
using Assets.Scripts.Input;
using Assets.Scripts.Missions;
using Assets.Scripts.Pacing;
using Assets.Scripts.Platform;
using Assets.Scripts.Progression;
using Assets.Scripts.Services;
using Assets.Scripts.Settings;
using Assets.Scripts.Stats;
using UnityEngine;

public class TestSceneBootstrap : MonoBehaviour
{
    public GlobalPrefabs GlobalPrefabsPrefab;

    private bool initialized;
    private bool startPending;

    private void Awake()
    {
        // 1/90 of a second gives 90 fixed steps per second.
        Time.fixedDeltaTime = 1 / 90f;
        StartCoroutine(this.Initialize());
    }

    protected IEnumerator Initialize()
    {
        Assets.Scripts.Logging.LogMan.SetupInitialLogging();
        AbstractServices.Instance.Initialize();
        PlayerSettingsManager.Instance.Initialize();
        // yield return 0 waits one frame, so each manager finishes before the next one in the
        // order starts.
        while (!PlayerSettingsManager.Instance.Initialized)
        {
            yield return 0;
        }

        DemoManager.Instance.Initialize();
        while (!DemoManager.Instance.Initialized)
        {
            yield return 0;
        }

        ModSettingsManager.Instance.Initialize();
        while (!ModSettingsManager.Instance.Initialized)
        {
            yield return 0;
        }

        StatsIDs.Initialize();

        AbstractPlatformUtil.Instance.Initialize();

        // The input manager comes from a Resources prefab and must exist before the player
        // controller is handed to it below.
        var inputObj = Instantiate(Resources.Load<GameObject>("All/Prefabs/KTInputManager"));
        var input = inputObj.GetComponent<KTInputManager>();
        KTInputManager.Instance.RootSelectable = null;
        KTInputManager.Instance.SetPlayerController(AbstractPlatformUtil.Instance.PlayerController);
        AbstractPlatformUtil.Instance.PlayerController.FloatingHoldableTargetTransform.Initialize();

        // Mouse here, then Motion in Start; Start waits until this coroutine has finished.
        KTInputManager.Instance.SetControlType(ControlType.Mouse, true);
        initialized = true;
        if (startPending)
        {
            // Start now runs with initialized true; if Unity had not yet called Start,
            // startPending stays false and Unity's own call proceeds normally.
            Start();
        }
    }

    private void Start()
    {
        if (!initialized)
        {
            startPending = true;
            return;
        }
        // Missions are shown on the scene with the bomb binder, so we need that defined.
        var bombBinder = FindObjectOfType<BombBinder>();
        // Without a BombBinder in the scene the progression and mission managers are never
        // initialized here.
        if ( bombBinder != null)
        {
            ProgressionManager.Instance.Initialize();
            MissionManager.Instance.Initialize();
            bombBinder.MissionTableOfContentsPageManager.Init(false);
            bombBinder.ShowInitialPage(true);
        }

        var cameraRigs = FindObjectsOfType<AbstractCameraRig>();
        foreach (AbstractCameraRig rig in cameraRigs)
        {
            rig.Initialize();
        }

        var selectables = FindObjectsOfType<Selectable>();
        foreach( Selectable selectable in selectables )
        {
            selectable.ActivateMotionControls();
        }

        // Ends in Motion control, replacing the Mouse type set during initialization.
        KTInputManager.Instance.SetControlType(ControlType.Motion, true);
    }

}
