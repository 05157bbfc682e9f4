/*
 * Preview tool that survives scene loads and lets a tester cycle lighting configurations on the
 * scene's LightmapRoom, rotate scene materials through three shaders and toggle an emergency
 * light. Update steps the lighting config forward on the right bumper or trigger and backward on
 * the left ones; the shader swap and the emergency toggle run from the context menu. currentShader
 * and currentLightConfig keep each cycle's position between calls, and the swap walks every
 * renderer under the active root objects from ObjectFinder.
 */
using UnityEngine;

public class LightmapPreview : MonoBehaviour
{
    public Shader NormalShader;
    public Shader PreviewShader;
    public Shader NoLightmapShader;

    [Tooltip("Warning: This will cause a null exception when activated if the scene manager isn't present. Just temporarily change the EmergencyLight script to fix it.")]
    public Assets.Scripts.Props.EmergencyLight EmergencyLight;

    protected enum ShaderEnum
    {
        Normal,
        Preview,
        NoLightmap
    }

    /// <summary>
    /// Starts at Normal, the enum's first value, so swaps go Normal to Preview, then NoLightmap,
    /// then back to Normal.
    /// </summary>
    protected ShaderEnum currentShader;

    /// <summary>
    /// Shared by both step directions and tracked only here, not read back from the LightmapRoom.
    /// </summary>
    protected int currentLightConfig;

    /// <summary>
    /// Flips only when an EmergencyLight is assigned, so it follows the calls actually made on it.
    /// </summary>
    protected bool emergActive;
	
    public void Awake()
    {
        DontDestroyOnLoad( gameObject );
    }

	public void Update () {
        if ( InControl.InputManager.ActiveDevice != null && 
                ( InControl.InputManager.ActiveDevice.RightBumper.WasPressed ||
                  InControl.InputManager.ActiveDevice.RightTrigger.WasPressed ) )
        {
            SwitchLightmapsForward();
        }

        if ( InControl.InputManager.ActiveDevice != null &&
                ( InControl.InputManager.ActiveDevice.LeftBumper.WasPressed ||
                  InControl.InputManager.ActiveDevice.LeftTrigger.WasPressed ) )
        {
            SwitchLightmapsBackward();
        }
	}

    /// <summary>
    /// Does nothing without an EmergencyLight; otherwise alternates Activate and Deactivate,
    /// starting with Activate.
    /// </summary>
    [ContextMenu("Toggle Emergency")]
    public void ToggleEmeergency()
    {
        if (EmergencyLight != null)
        {
            if (emergActive)
            {
                EmergencyLight.Deactivate();
            }
            else
            {
                EmergencyLight.Activate();
            }

            emergActive = !emergActive;
        }
    }

    [ContextMenu("Swap Shaders")]
    public void SwapShaders()
    {
        Shader prevShader;
        Shader nextShader;

        // prevShader is the shader materials carry now and nextShader the one they receive; after
        // this switch currentShader already names the new stage.
        switch ( currentShader )
        {
            case ShaderEnum.Normal:
                prevShader = NormalShader;
                currentShader = ShaderEnum.Preview;
                nextShader = PreviewShader;
                break;
            case ShaderEnum.Preview:
                prevShader = PreviewShader;
                currentShader = ShaderEnum.NoLightmap;
                nextShader = NoLightmapShader;
                break;
            case ShaderEnum.NoLightmap:
            default:
                prevShader = NoLightmapShader;
                currentShader = ShaderEnum.Normal;
                nextShader = NormalShader;
                break;
        }

        var rootObjects = ObjectFinder.GetActiveRootGameObjectsInScene();
        foreach (GameObject go in rootObjects)
        {
            // Passing true includes inactive children, so disabled renderers are swapped too.
            Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
            foreach ( Renderer renderer in renderers )
            {
                bool replaceMaterials = false;
                // Checking sharedMaterials first means renderer.materials, which gives
                // per-renderer material instances, is read only on renderers that use prevShader.
                foreach ( Material sharedMat in renderer.sharedMaterials )
                {
                    if ( sharedMat != null && sharedMat.shader != null && sharedMat.shader == prevShader )
                    {
                        replaceMaterials = true;
                    }
                }

                if (replaceMaterials)
                {
                    foreach (Material mat in renderer.materials)
                    {
                        // Only slots still on prevShader change; other materials on the same
                        // renderer keep their shader.
                        if (mat != null && mat.shader != null && mat.shader == prevShader)
                        {
                            mat.shader = nextShader;
                        }
                    }
                }
            }
        }
    }

    [ContextMenu("SwitchLightmapsForward")]
    public void SwitchLightmapsForward()
    {
        // Uses the first LightmapRoom found, so at least one must be active in the scene.
        LightmapRoom lightmapRoom = FindObjectsOfType<LightmapRoom>()[0];
        currentLightConfig++;
        // Wraps past the last index: with three configs, 2 steps to 0.
        if ( currentLightConfig >= lightmapRoom.LightingConfigs.Length )
        {
            currentLightConfig = 0;
        }

        lightmapRoom.SetConfig(currentLightConfig);
    }

    [ContextMenu("SwitchLightmapsBackward")]
    public void SwitchLightmapsBackward()
    {
        LightmapRoom lightmapRoom = FindObjectsOfType<LightmapRoom>()[0];
        currentLightConfig--;
        if (currentLightConfig < 0)
        {
            // Wraps below zero: with three configs, 0 steps to 2.
            currentLightConfig = lightmapRoom.LightingConfigs.Length - 1;
        }

        lightmapRoom.SetConfig(currentLightConfig);
    }
}
