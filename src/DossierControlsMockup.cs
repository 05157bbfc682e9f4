/*
 * Shows the dossier controls reference for a chosen platform by activating its prefab. It then
 * shows or hides the main menu's VRToggle objects, depending on whether that mock type counts as
 * VR. The prefab dictionary is stored through the keys and values arrays, using the same
 * flatten-and-rebuild scheme as the controls poster.
 */
using System.Collections.Generic;
using Assets.Scripts.VR;
using UnityEngine;

/// <summary>
/// Dossier Controls Mockup to serve as a visual reference of the controls in dossier per platform.
/// </summary>
public class DossierControlsMockup : MonoBehaviour, ISerializationCallbackReceiver
{
    public Dictionary<ControlsMockEnum, GameObject> DossierControlsPrefabs; // This is serialized.

    /// <summary>
    /// Arrays used to serialize DossierControlsPrefabs.
    /// </summary>
    [SerializeField, HideInInspector]
    private ControlsMockEnum[] keys;
    [SerializeField, HideInInspector]
    private GameObject[] values;

    public void ChangeControlsMockType(ControlsMockEnum controlsMockType)
    {
        Debug.Log("Mocking up Dossier Controls: " + controlsMockType);

        // Activates only the prefab keyed by controlsMockType; entries with null values are
        // skipped, and a type with no entry leaves all prefabs inactive.
        ToggleMockObjects(controlsMockType);
        bool isVRMode = false;

        // Unlike the controls poster, PS4 counts as non-VR here, so only the Android cases and the
        // three PC VR cases set isVRMode.
        switch (controlsMockType)
        {
            case ControlsMockEnum.AndroidSamsungGamepad:
            case ControlsMockEnum.AndroidGaze:
            case ControlsMockEnum.AndroidDaydream:
            case ControlsMockEnum.AndroidOculusGo:
            case ControlsMockEnum.AndroidGearVRThreeDOF:
                isVRMode = true;
                break;
            case ControlsMockEnum.PCGamepadNonVR:
            case ControlsMockEnum.PCMouse:
            case ControlsMockEnum.PCMouseOSX:
                break;
            case ControlsMockEnum.PCGamepad:
            case ControlsMockEnum.PCSteamVR:
            case ControlsMockEnum.PCOculusTouch:
                isVRMode = true;
                break;
            case ControlsMockEnum.PS4Gamepad: //PS4 Gamepad cannot be supported in non VR therefore, we only have one option.
                break;
            case ControlsMockEnum.SwitchGamepad: //Switch gamepad has no VR
                break;
            case ControlsMockEnum.XboxOneGamepad: //Xbox One Gamepad has no VR
                break;
        }

        // Enable/Disable 'Use non-VR mode' toggle in Main menu and Dossier.
        MainMenu mainMenu = FindObjectOfType<MainMenu>();
        // Passing true also returns toggles on inactive objects, so a toggle hidden by an earlier
        // call can be shown again. Requires a MainMenu in the scene.
        VRToggle[] vrToggles = mainMenu.gameObject.GetComponentsInChildren<VRToggle>(true);
        foreach (VRToggle toggle in vrToggles)
        {
            if (isVRMode)
            {
                // Both the destroy and disable flags only deactivate the object here; nothing is
                // destroyed, so a later call with another mock type can reactivate it.
                if (toggle.DestroyInVR || toggle.DisableInVR)
                {
                    toggle.gameObject.SetActive(false);
                }
                else
                {
                    toggle.gameObject.SetActive(true);
                }
            }
            else
            {
                if (toggle.DestroyInNonVR || toggle.DisableInNonVR)
                {
                    toggle.gameObject.SetActive(false);
                }
                else
                {
                    toggle.gameObject.SetActive(true);
                }
            }
        }
    }

    protected void ToggleMockObjects(ControlsMockEnum controlsMockType)
    {
        if (this.DossierControlsPrefabs != null)
        {
            foreach (KeyValuePair<ControlsMockEnum, GameObject> controlsPrefabPair in DossierControlsPrefabs)
            {
                if (controlsPrefabPair.Value != null)
                {
                    controlsPrefabPair.Value.SetActive(controlsPrefabPair.Key == controlsMockType);
                }
            } 
        }
    }

    #region ISerializationCallbackReceiver

    /// <summary>
    /// Rebuilds the dictionary from the parallel arrays, letting the last occurrence of a repeated
    /// key win. It then drops the arrays until OnBeforeSerialize writes them again.
    /// </summary>
    public void OnAfterDeserialize()
    {
        int count = this.keys.Length;
        this.DossierControlsPrefabs = new Dictionary<ControlsMockEnum, GameObject>(count);
        for (int i = 0; i < count; ++i)
        {
            this.DossierControlsPrefabs[this.keys[i]] = this.values[i];
        }
        this.keys = null;
        this.values = null;
    }

    public void OnBeforeSerialize()
    {
        int count = this.DossierControlsPrefabs.Count;
        this.keys = new ControlsMockEnum[count];
        this.values = new GameObject[count];
        int i = 0;
        foreach (KeyValuePair<ControlsMockEnum, GameObject> kvp in this.DossierControlsPrefabs)
        {
            this.keys[i] = kvp.Key;
            this.values[i] = kvp.Value;
            ++i;
        }
    }

    #endregion
}
