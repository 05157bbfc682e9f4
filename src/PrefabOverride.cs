/*
 * At Awake, loads a prefab from Resources and instantiates it as a child with identity local
 * transform, exposed through PrefabInstance. The path is the platform folder plus PathToPrefab,
 * or, when InputBasedOverride is set, a path chosen from the current control type, platform
 * subtype and VR device. Each failure to load or instantiate is logged as an error and leaves
 * PrefabInstance null.
 */
using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using Assets.Scripts.VR;
using log4net;
using UnityEngine;

public class PrefabOverride : MonoBehaviour {
	protected static ILog logger = LogManager.GetLogger(typeof(PrefabOverride));

	public GameObject PrefabInstance
	{
		get { return prefabInstance; }
	}

	public string PathToPrefab;

	public bool InputBasedOverride;

	public string PathToGamepadPrefab;
	public string PathToGamepadNonVRPrefab;

	public string PathToGazePrefab;
	public string PathToDaydreamPrefab;
	public string PathToMousePrefab;
	public string PathToOSXMousePrefab;
	public string PathToOculusTouchPrefab;
	public string PathToSteamVRControllerPrefab;

	public string PathToGearVR3DOFPrefab;
	public string PathToOculusGo3DOFPrefab;
	public string PathToOculusQuestMotionPrefab;

	protected GameObject prefabInstance;

	private void Awake()
	{
		// Used as is unless InputBasedOverride replaces it below.
		string path = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + PathToPrefab;
		if (InputBasedOverride)
		{
			// Tested in order Gaze, ThreeDOF, Mouse, Motion; every other control type takes a
			// gamepad prefab picked by IsVRMode.
			if (KTInputManager.Instance.CurrentControlType == ControlType.Gaze)
				path = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + PathToGazePrefab;
			else if (KTInputManager.Instance.CurrentControlType == ControlType.ThreeDOF)
			{
				// GearVR and OculusGo have their own prefabs; every other subtype uses the
				// Daydream path.
				switch (AbstractPlatformUtil.Instance.PlatformSubtype)
				{
					case AbstractPlatformUtil.PlatformSubtypeEnum.GearVR:
						path = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + PathToGearVR3DOFPrefab;
						break;
					case AbstractPlatformUtil.PlatformSubtypeEnum.OculusGo:
						path = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + PathToOculusGo3DOFPrefab;
						break;
					default:
						path = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + PathToDaydreamPrefab;
						break;
				}				
			}
			else if (KTInputManager.Instance.CurrentControlType == ControlType.Mouse)
				path = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + PathToMousePrefab;
			else if (KTInputManager.Instance.CurrentControlType == ControlType.Motion)
			{
				if (AbstractPlatformUtil.Instance.PlatformSubtype == AbstractPlatformUtil.PlatformSubtypeEnum.OculusQuest)
					path = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + PathToOculusQuestMotionPrefab;
				else
				{
					switch (AbstractVRDevice.GetCurrentDeviceType())
					{
						case AbstractVRDevice.VRDeviceType.OpenVR:
							// Skips the platform folder: "SteamVR/" plus the field, not "PC/" plus
							// it.
							path = "SteamVR/" + PathToSteamVRControllerPrefab;
							break;
						// Oculus and any unlisted device type share the Oculus Touch prefab.
						case AbstractVRDevice.VRDeviceType.Oculus:
						default:
							path = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + PathToOculusTouchPrefab;
							break;
					}
				}
			}
			else if (AbstractPlatformUtil.Instance.IsVRMode())
				path = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + PathToGamepadPrefab;
			else
				path = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + PathToGamepadNonVRPrefab;
		}
		
		logger.DebugFormat("Prefab override: InputBased: {0}, CurrentControlType: {1}, Path: \"{2}\"", InputBasedOverride, KTInputManager.Instance.CurrentControlType, path);

		if (string.IsNullOrEmpty(path))
			logger.ErrorFormat("Prefab override failed because there is no path specified for this config: InputBased: InputBased: {0}, CurrentControlType: {1}", InputBasedOverride, KTInputManager.Instance.CurrentControlType);
		else
		{
			GameObject prefab = Resources.Load<GameObject>(path);
			if (prefab == null)
				logger.ErrorFormat("Prefab override failed because there is no prefab at the path specified for this config: InputBased: InputBased: {0}, CurrentControlType: {1}, Path: {2}", InputBasedOverride, KTInputManager.Instance.CurrentControlType, path);
			else
			{
				prefabInstance = Instantiate(prefab);
				if (prefabInstance == null)
					logger.ErrorFormat("Prefab override failed to instantiate prefab at the path specified for this config: InputBased: InputBased: {0}, CurrentControlType: {1}, Path: {2}", InputBasedOverride, KTInputManager.Instance.CurrentControlType, path);
				else
				{
					// Setting parent keeps world placement, so scale, rotation and position are
					// then reset to sit the instance exactly on this object.
					prefabInstance.transform.parent = transform;
					prefabInstance.transform.localScale = Vector3.one;
					prefabInstance.transform.localRotation = Quaternion.identity;
					prefabInstance.transform.localPosition = Vector3.zero;
				}
			}
		}
	}
}
