/*
 * Swaps the texture on a poster mesh and reconfigures every ControlsPoster in the scene, so the
 * mission room shows the controls for a chosen platform and input mode. ChangeControlsMockType
 * maps the chosen ControlsMockEnum to arguments for MaterialOverride.GetPath and loads the
 * material at that path from Resources. It copies that material's main texture onto MeshRenderer
 * and activates the matching entry of ControlsPosterPrefabs. It then sets the VR and text flags on
 * each ControlsPoster. The prefab dictionary survives Unity serialization by being flattened into
 * the parallel keys and values arrays and rebuilt after load.
 */
using UnityEngine;
using Assets.Scripts.Input;
using Assets.Scripts.VR;
using Assets.Scripts.Platform;
using System.Collections.Generic;
using UnityEngine.Serialization;

/// <summary>
/// Controls Poster Mockup to replace controls poster image that reflects what the default bindings are across different platforms, i.e. Android, PC, PS4, Switch, etc.
/// This object is put in the mission scene and is referenced by the debug window to Change the Controls Poster.
/// </summary>
public class ControlsPosterMockup : MonoBehaviour, ISerializationCallbackReceiver
{
    /// <summary>
    /// Source of the MaterialOverride used for the path lookup; when unset, ChangeControlsMockType
    /// logs an error and returns before touching the poster, the prefabs or any ControlsPoster.
    /// </summary>
    public SetupRoom SetupRoomPrefab;
    public MeshRenderer MeshRenderer;

    /// <summary>
    /// Unity cannot serialize a Dictionary directly, so this is rebuilt from keys and values in
    /// OnAfterDeserialize and written back to them in OnBeforeSerialize.
    /// </summary>
    public Dictionary<ControlsMockEnum, GameObject> ControlsPosterPrefabs; // serialized

    /// <summary>
    /// Arrays used to serialize ControlsPosterPrefabs.
    /// </summary>
    [SerializeField, HideInInspector]
    private ControlsMockEnum[] keys;
    /// <summary>
    /// Holds the value for the entry of keys at the same index; the two arrays only make sense as a
    /// pair and are nulled after each rebuild.
    /// </summary>
    [SerializeField, HideInInspector]
    private GameObject[] values;

    public void ChangeControlsMockType(ControlsMockEnum controlsMockType)
    {
        Debug.Log("Mocking up Controls Poster: " + controlsMockType);

        if (SetupRoomPrefab == null)
        {
            Debug.LogError("Could not find material override in ControlsPosterParent in SetupRoom.");
            return;
        }

        // Assumes the SetupRoom has a ControlsPosterParent child, which itself has a
        // MaterialOverride child.
        MaterialOverride materialOverride = SetupRoomPrefab.GetComponentInChildren<ControlsPosterParent>().GetComponentInChildren<MaterialOverride>();
        string materialPath = null;

        // Each case fixes the platform name, control type, platform subtype, a VR flag and the VR
        // device type. Enum values without a case leave materialPath null and fall into the error
        // branch below.
        switch (controlsMockType)
        {
            case ControlsMockEnum.AndroidGaze: //gaze not vr
                materialPath = materialOverride.GetPath(
                    "Android",
                    ControlType.Gaze,
                    AbstractPlatformUtil.PlatformSubtypeEnum.GearVR,
                    true,
                    AbstractVRDevice.VRDeviceType.Null);
                break;
            case ControlsMockEnum.AndroidGearVRThreeDOF: // gearvr controller
                materialPath = materialOverride.GetPath(
                    "Android",
                    ControlType.ThreeDOF,
                    AbstractPlatformUtil.PlatformSubtypeEnum.GearVR,
                    true,
                    AbstractVRDevice.VRDeviceType.Null);
                break;
            case ControlsMockEnum.AndroidSamsungGamepad: // gamepad
                materialPath = materialOverride.GetPath(
                    "Android",
                    ControlType.Gamepad,
                    AbstractPlatformUtil.PlatformSubtypeEnum.GearVR,
                    true,
                    AbstractVRDevice.VRDeviceType.Null);
                break;
            case ControlsMockEnum.AndroidDaydream: // daydream controller
                materialPath = materialOverride.GetPath(
                    "Android",
                    ControlType.ThreeDOF,
                    AbstractPlatformUtil.PlatformSubtypeEnum.Daydream,
                    true,
                    AbstractVRDevice.VRDeviceType.Null);
                break;
            case ControlsMockEnum.AndroidOculusGo: // oculus go controller
                materialPath = materialOverride.GetPath(
                    "Android",
                    ControlType.ThreeDOF,
                    AbstractPlatformUtil.PlatformSubtypeEnum.OculusGo,
                    true,
                    AbstractVRDevice.VRDeviceType.Null);
                break;
            case ControlsMockEnum.PCMouse: // PC mouse
                materialPath = materialOverride.GetPath(
                    "PC",
                    ControlType.Mouse,
                    AbstractPlatformUtil.PlatformSubtypeEnum.NotApplicable,
                    false,
                    AbstractVRDevice.VRDeviceType.Null);
                break;
            case ControlsMockEnum.PCMouseOSX: // macOS mouse
                materialPath = materialOverride.GetPath(
                    "PC",
                    ControlType.Mouse,
                    AbstractPlatformUtil.PlatformSubtypeEnum.OSX,
                    false,
                    AbstractVRDevice.VRDeviceType.Null);
                break;
            // Differs from PCGamepad only in running without VR: subtype NotApplicable, VR flag
            // false and no VR device.
            case ControlsMockEnum.PCGamepadNonVR:
                materialPath = materialOverride.GetPath(
                    "PC",
                    ControlType.Gamepad,
                    AbstractPlatformUtil.PlatformSubtypeEnum.NotApplicable,
                    false,
                    AbstractVRDevice.VRDeviceType.Null); // No controller.
                break;
            case ControlsMockEnum.PCGamepad:
                materialPath = materialOverride.GetPath(
                    "PC",
                    ControlType.Gamepad,
                    AbstractPlatformUtil.PlatformSubtypeEnum.Oculus,
                    true,
                    AbstractVRDevice.VRDeviceType.Oculus);
                break;
            case ControlsMockEnum.PCOculusTouch:
                materialPath = materialOverride.GetPath(
                    "PC",
                    ControlType.Motion,
                    AbstractPlatformUtil.PlatformSubtypeEnum.Oculus,
                    true,
                    AbstractVRDevice.VRDeviceType.Oculus);
                break;
            case ControlsMockEnum.PCSteamVR:
                materialPath = materialOverride.GetPath(
                    "PC",
                    ControlType.Motion,
                    AbstractPlatformUtil.PlatformSubtypeEnum.SteamVR,
                    true,
                    AbstractVRDevice.VRDeviceType.OpenVR);
                break;
            // PS4 is the only gamepad case here that passes true for VR, with the Morpheus device
            // type.
            case ControlsMockEnum.PS4Gamepad:
                materialPath = materialOverride.GetPath(
                    "PS4",
                    ControlType.Gamepad,
                    AbstractPlatformUtil.PlatformSubtypeEnum.NotApplicable,
                    true,
                    AbstractVRDevice.VRDeviceType.Morpheus);
                break;
            case ControlsMockEnum.SwitchGamepad:
                materialPath = materialOverride.GetPath(
                    "Switch",
                    ControlType.Gamepad,
                    AbstractPlatformUtil.PlatformSubtypeEnum.NotApplicable,
                    false,
                    AbstractVRDevice.VRDeviceType.Null);
                break;
            case ControlsMockEnum.XboxOneGamepad:
                materialPath = materialOverride.GetPath(
                    "XboxOne",
                    ControlType.Gamepad,
                    AbstractPlatformUtil.PlatformSubtypeEnum.NotApplicable,
                    false,
                    AbstractVRDevice.VRDeviceType.Null);
                break;

        }
        // Both null and empty paths skip the texture swap and the prefab toggle, but still reach
        // the ControlsPoster loop below.
        if (string.IsNullOrEmpty(materialPath))
        {
            Debug.LogError("No path to material found for " + controlsMockType);
        }
        else
        {
            Debug.LogFormat("Switch to material: {0}", materialPath);
            var newMaterial = Resources.Load<Material>(materialPath);
            if (newMaterial != null)
            {
                // Only the texture is taken from the loaded material; writing through
                // sharedMaterial changes it for every renderer that shares this material, not just
                // this poster.
                MeshRenderer.sharedMaterial.mainTexture = newMaterial.mainTexture;
                ToggleMockObjects(controlsMockType);
            }
            else
            {
                Debug.LogError(string.Format("Could not load material for MockType {0} at path {1}", controlsMockType, materialPath));
            }

        }

        // Runs whether or not the texture swap succeeded, so the posters' flags always follow the
        // requested mock type.
        foreach (ControlsPoster controlsPoster in FindObjectsOfType<ControlsPoster>())
        {
            // These defaults cover the non-VR cases: Switch, Xbox One, the PC mouse cases and the
            // non-VR PC gamepad keep usingVR false with both extras on.
            bool usingVR = false;
            bool applyVrRecommendedControlsText = true;
            bool applyFlashingControls = true;

            switch (controlsMockType)
            {
                case ControlsMockEnum.AndroidSamsungGamepad:
                case ControlsMockEnum.AndroidGaze:
                case ControlsMockEnum.AndroidDaydream:
                case ControlsMockEnum.AndroidOculusGo:
                case ControlsMockEnum.AndroidGearVRThreeDOF:
                    usingVR = true;
                    break;
                case ControlsMockEnum.PCGamepadNonVR:
                case ControlsMockEnum.PCMouse:
                case ControlsMockEnum.PCMouseOSX:
                    break;
                case ControlsMockEnum.PCGamepad:
                case ControlsMockEnum.PCSteamVR:
                case ControlsMockEnum.PCOculusTouch:
                    usingVR = true;
                    break;
                // PS4 is treated as VR but gets neither the recommended-controls text nor the
                // flashing controls.
                case ControlsMockEnum.PS4Gamepad:
                    usingVR = true;
                    applyVrRecommendedControlsText = false;
                    applyFlashingControls = false;
                    break;
                case ControlsMockEnum.SwitchGamepad:
                    break;
                case ControlsMockEnum.XboxOneGamepad:
                    break;
            }

            controlsPoster.Setup(applyFlashingControls, usingVR, applyVrRecommendedControlsText);
        }
    }

    /// <summary>
    /// Activates only the prefab whose key equals controlsMockType and deactivates the rest,
    /// skipping null entries; if no key matches, every prefab ends up inactive.
    /// </summary>
    protected void ToggleMockObjects(ControlsMockEnum controlsMockType)
    {
        if (this.ControlsPosterPrefabs != null)
        {
            foreach (KeyValuePair<ControlsMockEnum, GameObject> controlsPosterPrefab in this.ControlsPosterPrefabs)
            {
                if (controlsPosterPrefab.Value != null)
                {
                    controlsPosterPrefab.Value.SetActive(controlsPosterPrefab.Key == controlsMockType);
                }
            } 
        }
    }

    #region ISerializationCallbackReceiver

    /// <summary>
    /// Rebuilds the dictionary from the parallel arrays; values must hold at least as many entries
    /// as keys.
    /// </summary>
    public void OnAfterDeserialize()
    {
        int count = this.keys.Length;
        this.ControlsPosterPrefabs = new Dictionary<ControlsMockEnum, GameObject>(count);
        for (int i = 0; i < count; ++i)
        {
            // Uses indexer assignment rather than Add, so a key repeated in keys keeps its last
            // value instead of throwing.
            this.ControlsPosterPrefabs[this.keys[i]] = this.values[i];
        }
        // Dropping the arrays leaves the dictionary as the only copy until OnBeforeSerialize
        // regenerates them.
        this.keys = null;
        this.values = null;
    }

    /// <summary>
    /// Flattens the dictionary in its enumeration order. For example, {PCMouse: A, PS4Gamepad: B}
    /// gives keys [PCMouse, PS4Gamepad] and values [A, B], so index i of one array pairs with index
    /// i of the other.
    /// </summary>
    public void OnBeforeSerialize()
    {
        int count = this.ControlsPosterPrefabs.Count;
        this.keys = new ControlsMockEnum[count];
        this.values = new GameObject[count];
        int i = 0;
        foreach (KeyValuePair<ControlsMockEnum, GameObject> kvp in this.ControlsPosterPrefabs)
        {
            this.keys[i] = kvp.Key;
            this.values[i] = kvp.Value;
            ++i;
        }
    }

    #endregion
}
