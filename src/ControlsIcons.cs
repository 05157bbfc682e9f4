/*
 * Builds a horizontal row of control-scheme icons, one for each input type the current platform
 * reports as supported. Nothing is created until Initialize runs. CreateIcons asks the platform
 * singleton which control types it supports, picks a subtype-specific prefab for the 3DOF and
 * motion cases, then loads each prefab from the platform's resources folder and instantiates it.
 * LayoutIcons then parents the instances to this object and centres them on its local origin,
 * Padding apart.
 */
using System.Collections.Generic;
using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using log4net;
using UnityEngine;

public class ControlsIcons : MonoBehaviour
{
    protected static readonly ILog logger = LogManager.GetLogger(typeof(ControlsIcons));

    public string PathToGamepadPrefab;
    public string PathToGazePrefab;
    public string PathToDaydreamPrefab;
    public string PathToMousePrefab;
    public string PathToOSXMousePrefab;
    public string PathToOculusTouchPrefab;
    public string PathToSteamVRControllerPrefab;
    public string PathToGearVRThreeDOFPrefab;
    public string PathToOculusGoThreeDOFPrefab;
    public string PathToOculusQuestPrefab;
    /// <summary>
    /// Distance between neighbouring icon centres, in local units.
    /// </summary>
    public float Padding = .5f;

    protected List<GameObject> icons;

    /// <summary>
    /// Each call builds a new list and new instances; icons from an earlier call are not destroyed.
    /// </summary>
    public void Initialize()
    {
        CreateIcons();

        LayoutIcons();
    }

    protected void LayoutIcons()
    {
        // Centring offset: integer division gives half the count, and even counts shift back by
        // half a gap. With three icons at Padding 0.5, pad is 0.5 and x is -0.5, 0, 0.5. With
        // four, pad is 1.0 - 0.25 = 0.75 and x is -0.75, -0.25, 0.25, 0.75.
        float pad = ((icons.Count / 2) * Padding);
        if (icons.Count % 2 == 0)
            pad -= Padding / 2;

        for (int i = 0; i < icons.Count; i++)
        {
            // Scale and rotation are set after reparenting, so every icon sits upright at unit
            // local scale under this object.
            icons[i].transform.parent = this.transform;
            icons[i].transform.localScale = Vector3.one;
            icons[i].transform.localRotation = Quaternion.identity;
            icons[i].transform.localPosition = new Vector3((i * Padding) - pad, 0, 0);
        }
    }

    protected void CreateIcons()
    {
        // The checks below run in a fixed order, and that order becomes the row's left-to-right
        // order: gaze, 3DOF, mouse, gamepad, motion.
        icons = new List<GameObject>();

        if (AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Gaze))
        {
            AddIcon(icons, PathToGazePrefab);
        }

        if (AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.ThreeDOF))
        {
            // Any subtype other than GearVR and OculusGo uses the Daydream prefab.
            switch (AbstractPlatformUtil.Instance.PlatformSubtype)
            {
                case AbstractPlatformUtil.PlatformSubtypeEnum.GearVR:
                    AddIcon(icons, PathToGearVRThreeDOFPrefab);
                    break;
                case AbstractPlatformUtil.PlatformSubtypeEnum.OculusGo:
                    AddIcon(icons, PathToOculusGoThreeDOFPrefab);
                    break;
                default:
                    AddIcon(icons, PathToDaydreamPrefab);
                    break;
            }
        }

        if (AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Mouse))
        {
            AddIcon(icons, PathToMousePrefab);
        }

        if (AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Gamepad))
        {
            AddIcon(icons, PathToGamepadPrefab);
        }

        if (AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Motion))
        {
            // Any subtype other than Oculus and OculusQuest uses the SteamVR controller prefab.
            switch (AbstractPlatformUtil.Instance.PlatformSubtype)
            {
                case AbstractPlatformUtil.PlatformSubtypeEnum.Oculus:
                    AddIcon(icons, PathToOculusTouchPrefab);
                    break;
                case AbstractPlatformUtil.PlatformSubtypeEnum.OculusQuest:
                    AddIcon(icons, PathToOculusQuestPrefab);
                    break;
                default:
                    AddIcon(icons, PathToSteamVRControllerPrefab);
                    break;
            }
        }
    }

    protected void AddIcon(List<GameObject> icons, string relativePath)
    {
        // Get the resources path which is different for each platform
        string path = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + relativePath;

        // Finally load the prefab
        GameObject prefab = Resources.Load<GameObject>(path);

        // Resources.Load returns null when nothing is found at the path, so a missing prefab just
        // leaves that icon out of the row.
        if (prefab != null)
        {
            icons.Add(GameObject.Instantiate(prefab));
        }
    }

}
