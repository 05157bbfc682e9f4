/*
 * On Awake, picks a material path under Resources from the current control type, platform subtype,
 * VR mode and VR device. It loads that material onto this object's Renderer and registers the
 * object and material with InstanceDestroyer. GetPath depends only on its arguments and the path
 * fields set on this component.
 */
using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using Assets.Scripts.VR;

using log4net;

using UnityEngine;

public class MaterialOverride : MonoBehaviour
{
    protected static ILog logger = LogManager.GetLogger(typeof(PrefabOverride));

    /// <summary>
    /// The only path used while InputBasedOverride is false; in that case no other path field is
    /// read.
    /// </summary>
    public string PathToMaterial;

    public bool InputBasedOverride;

    public string PathToGamepadMaterial;
    public string PathToGamepadNonVRMaterial;
    public string PathToGazeMaterial;
    public string PathToDaydreamMaterial;
    public string PathToMouseMaterial;
    public string PathToOSXMouseMaterial;
    public string PathToOculusTouchMaterial;
    public string PathToSteamVRControllerMaterial;
    public string PathToGearVRThreeDOFMaterial;
    public string PathToOculusGoThreeDOFMaterial;
    public string PathToOculusQuestMotionMaterial;

    void Awake()
    {
        string loadedPath = GetPath(AbstractPlatformUtil.Instance.GetResourcesPath(), KTInputManager.Instance.CurrentControlType, AbstractPlatformUtil.Instance.PlatformSubtype, AbstractPlatformUtil.Instance.IsVRMode(), AbstractVRDevice.GetCurrentDeviceType());

        logger.DebugFormat("Material override: InputBased: {0}, CurrentControlType: {1}, Path: \"{2}\"", InputBasedOverride, KTInputManager.Instance.CurrentControlType, loadedPath);

        // Resources.Load returns null when nothing is at the path, and that null is what gets
        // assigned.
        GetComponent<Renderer>().material = Resources.Load<Material>(loadedPath);
        
        InstanceDestroyer.AddObjectToDestroy(gameObject, GetComponent<Renderer>().material);
    }

    public string GetPath(string resourcesPath, ControlType controlType, AbstractPlatformUtil.PlatformSubtypeEnum platformSubType, bool isVRMode, AbstractVRDevice.VRDeviceType vrDeviceType)
    {
        // Paths join resourcesPath and a field with "/". For example, resourcesPath "Res" and
        // PathToMouseMaterial "Mats/Mouse" give "Res/Mats/Mouse", while an empty field leaves a
        // path ending in "/".
        string loadedPath = resourcesPath + "/" + PathToMaterial;
        if (InputBasedOverride)
        {
            // Control types are checked in the order Gaze, ThreeDOF, Mouse, Motion. Any other type
            // falls through to the gamepad materials, chosen by isVRMode.
            if (controlType == ControlType.Gaze)
            {
                loadedPath = resourcesPath + "/" + PathToGazeMaterial;
            }
            else if (controlType == ControlType.ThreeDOF)
            {
                if (platformSubType == AbstractPlatformUtil.PlatformSubtypeEnum.GearVR)
                {
                    loadedPath = resourcesPath + "/" + PathToGearVRThreeDOFMaterial;
                }
                else if (platformSubType == AbstractPlatformUtil.PlatformSubtypeEnum.OculusGo)
                {
                    loadedPath = resourcesPath + "/" + PathToOculusGoThreeDOFMaterial;
                }
                else
                {
                    // Every ThreeDOF subtype other than GearVR and OculusGo gets the Daydream
                    // material.
                    loadedPath = resourcesPath + "/" + PathToDaydreamMaterial;
                }
            }
            else if (controlType == ControlType.Mouse)
            {
                if (platformSubType == AbstractPlatformUtil.PlatformSubtypeEnum.OSX)
                {
                    // The only branch that checks its field for emptiness; it falls back to the
                    // generic mouse material when the OSX one is unset.
                    if (!string.IsNullOrEmpty(PathToOSXMouseMaterial))
                    {
                        loadedPath = resourcesPath + "/" + PathToOSXMouseMaterial; ;
                    }
                    else
                    {
                        loadedPath = resourcesPath + "/" + PathToMouseMaterial;
                    }
                }
                else
                {
                    loadedPath = resourcesPath + "/" + PathToMouseMaterial;
                }
            }
            else if (controlType == ControlType.Motion)
            {
                if (platformSubType == AbstractPlatformUtil.PlatformSubtypeEnum.OculusQuest)
                {
                    loadedPath = resourcesPath + "/" + PathToOculusQuestMotionMaterial;
                }
                else
                {
                    // For non-Quest motion devices the VR device type decides. OpenVR paths drop
                    // resourcesPath and use the fixed "SteamVR/" prefix, so "Ctrl" becomes
                    // "SteamVR/Ctrl".
                    if (vrDeviceType == AbstractVRDevice.VRDeviceType.OpenVR)
                    {
                        loadedPath = "SteamVR/" + PathToSteamVRControllerMaterial;
                    }
                    else
                    {
                        loadedPath = resourcesPath + "/" + PathToOculusTouchMaterial;
                    }
                }
            }
            else if (isVRMode)
            {
                loadedPath = resourcesPath + "/" + PathToGamepadMaterial;
            }
            else
            {
                loadedPath = resourcesPath + "/" + PathToGamepadNonVRMaterial;
            }
        }

        return loadedPath;
    }

}
