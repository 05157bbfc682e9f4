/*
 * Switches a room between several lighting configurations. At runtime it does this by swapping in
 * each configuration's lightmaps, light probes, ambient light, lights and object activation.
 * During a bake it enables the baking lights and hides listed objects behind an invisible
 * material. Awake must rebuild the lightmap arrays from the stored textures before the default
 * configuration is applied. Named switching supports an override: while one is set, plain name
 * requests only record the base to return to, and ClearOverrideConfig goes back to it. Renderer
 * states changed for a bake are recorded so that RestoreRendererStates can put them back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Lightmapping;
using Assets.Scripts.Utility;
using log4net;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Helper for baking lightmaps using different light configurations.
/// </summary>
public class LightmapRoom : MonoBehaviour
{
	protected static log4net.ILog logger = LogManager.GetLogger(typeof(LightmapRoom));

	[Tooltip("Baking shader should be the Unity Standard shader because it supports coloured bounces, etc.")]
	public Shader BakingShader;
	[Tooltip("Should be a material that uses the KT/Lightmapping/Invisible shader. This will enable turning on/off objects while ensuring they always have a spot in the lightmap texture.")]
	public Material BakingInvisibleMaterial;
	[Tooltip("Objects like light glows and other renderers that may incorrectly block indirect lighting (even when cast shadows is off) should be listed here.")]
	public GameObject[] BakingDisabledObjects;

	public int DefaultLightingConfig;
	public LightConfiguration[] LightingConfigs;

	public LightmapTextureResolution[] LightmapTexResolutions;
	public LightmapColourNotes[] Notes;

	public int AndroidMaxResolution = 2048;

	public LightConfiguration CurrentLightingConfig { get; protected set; }

	/// <summary>
	/// Reports lights on until a configuration has been set.
	/// </summary>
	public bool LightsOn
	{
		get
		{
			bool value = true;
			if (CurrentLightingConfig != null)
			{
				value = CurrentLightingConfig.RoomLightsOn;
			}
			return value;
		}
	}

	/// <summary>
	/// When overrideConfigName is not empty, an override is active, and non-override
	/// SetConfig(name) calls only store their name here.
	/// </summary>
	protected string baseConfigName;
	protected string overrideConfigName;

	/// <summary>
	/// ConfigureLightsAndObjects fills this in baking mode, and RestoreRendererStates() empties it.
	/// </summary>
	protected List<OriginalRendererState> bakingOriginalRenderStates = new List<OriginalRendererState>();

	/// <summary>
	/// Set up the default light configuration.
	/// </summary>
	protected virtual void Awake()
	{

		// This must run before SetConfig. LightMaps is not serialized, so without it every
		// configuration has an empty lightmap array.
		RefreshLightMaps();

		if (LightingConfigs != null && LightingConfigs.Length > DefaultLightingConfig)
		{
            SetConfig(LightingConfigs[DefaultLightingConfig], true);
            // Later switches replace only the lightmap array, so renderers keep the lightmap
            // indices and offsets applied here for every configuration.
            ApplyRendererInfo(LightingConfigs[DefaultLightingConfig].RendererInfoData);
		}
	}


	/// <summary>
	/// Use to set up the lightmap textures for using
	/// </summary>
	[ContextMenu("Refresh LightMaps")]
	public void RefreshLightMaps()
	{
		//NOTE: not the best place for this, but it is necessary to get lightmapping to bake the multiple light configurations.
		//TLDR: originally meant to make sure we don't accidently assign lights to more than one lightmap bake.
		if (UseLightMapping())
		{
			foreach (LightConfiguration config in LightingConfigs)
			{
				foreach (Light light in config.Lights)
				{
					light.bakedIndex = 0;
				}
				// Null textures are removed first, because the name sort below reads t2d.name on
				// each texture.
				if (config.LightMapTextures.Contains(null))
				{
					Debug.LogErrorFormat("Config {0} has null lightmap textures. Removing null textures...", config.Name);
					config.LightMapTextures = config.LightMapTextures.Where(t => t != null).ToArray();
				}
				// The sort fixes each texture's array position, and that position becomes the
				// lightmap index renderers refer to.
				config.LightMapTextures = config.LightMapTextures.OrderBy(t2d => t2d.name, new NaturalSortComparer<string>(true)).ToArray();
				config.LightMaps = new LightmapData[config.LightMapTextures.Length];
				for (int i = 0; i < config.LightMapTextures.Length; i++)
				{
					config.LightMaps[i] = new LightmapData();
					config.LightMaps[i].lightmapColor = config.LightMapTextures[i];
				}
			}
		}
	}

	/// <summary>
	/// Returns true if the first configuration has 1 or more lightmaps
	/// </summary>
	protected bool UseLightMapping()
	{
		// Only the first configuration decides. If it has no textures, no configuration gets its
		// lightmaps rebuilt or applied.
		return LightingConfigs != null && LightingConfigs.Length > 0 && LightingConfigs[0].LightMapTextures.Length > 0;
	}

	public virtual void SetConfig(int id)
	{
		// An id past the end is ignored without a warning.
		if (LightingConfigs.Length > id)
		{
			SetConfig(LightingConfigs[id]);
		}
	}

	public virtual void SetConfig(string configName, bool isOverride = false)
	{
		// Trace: SetOverrideConfig("Dark") followed by SetConfig("Day") leaves "Dark" showing and
		// sets baseConfigName to "Day". ClearOverrideConfig then applies "Day".
		if (string.IsNullOrEmpty(overrideConfigName) || isOverride)
		{
			
			bool found = false;
			for (int i = 0; i < LightingConfigs.Length; i++)
			{
				// With duplicate names, the first match wins.
				if (LightingConfigs[i].Name == configName)
				{
					SetConfig(LightingConfigs[i]);
					found = true;
					break;
				}
			}
			if (!found)
			{
				logger.WarnFormat("Trying to set light config to \"{0}\", but no config of that name was found!", configName);
			}
		}
		else
		{
			baseConfigName = configName;
		}
	}

	public void SetOverrideConfig(string name)
	{
		// The base is captured only when no override is active, so chaining overrides keeps the
		// original base.
		if (string.IsNullOrEmpty(overrideConfigName))
		{
			baseConfigName = CurrentLightingConfig != null ? CurrentLightingConfig.Name : null;
		}
		overrideConfigName = name;
		SetConfig(overrideConfigName, true);
	}

	public void ClearOverrideConfig()
	{
		overrideConfigName = null;
		SetConfig(baseConfigName, false);
	}

	/// <summary>
	/// Set the realtime and lightmapped lights to activate.
	/// </summary>
	/// <param name="config"></param>
	/// <param name="initialState">Meta-information if the lights are being turned on / off at polling, or if this is just the initial state</param>
	public virtual void SetConfig(LightConfiguration config, bool initialState = false)
	{
		// The current configuration is set before the lightmap checks, so LightsOn reflects it
		// even when its lightmaps are missing.
		CurrentLightingConfig = config;
		if (UseLightMapping())
		{
			// This only logs; the empty array is still assigned below.
			if (config.LightMaps.Length == 0 || config.LightMaps[0] == null) { logger.ErrorFormat("Trying to set lightmap with an empty texture array! Configuration: {0}", config.Name); }
			LightmapSettings.lightmaps = config.LightMaps;
			LightmapSettings.lightProbes = config.LightProbes; 

			// NonDirectional matches RefreshLightMaps, which fills only lightmapColor.
			LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
		}
		// Passing false selects the runtime ambient values, the RuntimeOnlyLight lights and
		// deactivation of the realtime-inactive objects.
		ConfigureLightsAndObjects(config, false);

		if (config.RoomLightsOn)
		{
			// initialState is true only when Awake applies the default configuration.
			if (Events.EnvironmentEvents.OnLightsOn != null) { Events.EnvironmentEvents.OnLightsOn(initialState); }
		}
		else
		{
			if (Events.EnvironmentEvents.OnLightsOff != null) { Events.EnvironmentEvents.OnLightsOff(initialState); }
		}
	}

    private static void ApplyRendererInfo(RendererInfo[] infos)
    {
        for (int i = 0; i < infos.Length; i++)
        {
            RendererInfo info = infos[i];
            info.renderer.lightmapIndex = info.lightmapIndex;
            info.renderer.lightmapScaleOffset = info.lightmapOffsetScale;
        }
    }

	/// <summary>
	/// Turns on/off realtime lights, Activates/deactivates non static and static objects, etc
	/// </summary>
	/// <param name="activeConfig"></param>
	public virtual void ConfigureLightsAndObjects(LightConfiguration activeConfig, bool isBaking)
	{	
		//Setup Ambient lighting
		RenderSettings.ambientMode = AmbientMode.Flat;
		if (isBaking)
		{
			RenderSettings.ambientLight = activeConfig.BakingAmbient;
			RenderSettings.ambientIntensity = activeConfig.BakingAmbientIntensity;
		}
		else
		{
			RenderSettings.ambientLight = activeConfig.Ambient;
			RenderSettings.ambientIntensity = activeConfig.AmbientIntensity;
		}

		//Enable/disable realtime/lightmap lights and static/non static objects
		foreach (LightConfiguration lightConfig in LightingConfigs)
		{
			foreach (Light light in lightConfig.Lights)
			{
				light.enabled = false;
			}
			foreach (GameObject go in lightConfig.LightmapInactiveGameObjects)
			{
				go.SetActive(true);
			}
			foreach (GameObject go in lightConfig.RealtimeInactiveGameObjects)
			{
				go.SetActive(true);
			}
		}

		//When baking, turn on lights that are not flagged to only work at RunTime; otherwise turn on only those that are
		foreach (Light light in activeConfig.Lights)
		{
			// At runtime the other lights stay off. Their light comes only from the lightmaps set
			// in SetConfig.
			if (isBaking)
			{
				if (light.GetComponent<RuntimeOnlyLight>() == null)
				{

					light.enabled = true;
				}
			}
			else
			{
				if (light.GetComponent<RuntimeOnlyLight>() != null)
				{
					light.enabled = true;
				}
			}
		}

		// Enable/disable objects
		if (isBaking)
		{
			// Earlier records are dropped without being restored. RestoreRendererStates must
			// therefore run before baking another configuration, or already-invisible materials
			// get recorded as the originals.
			bakingOriginalRenderStates.Clear();
			RememberAndChangeRendererStates(activeConfig.LightmapInactiveGameObjects, bakingOriginalRenderStates);
		}
		else
		{
			foreach (GameObject go in activeConfig.RealtimeInactiveGameObjects)
			{
				go.SetActive(false);
			}
		}
	}

	protected void RememberAndChangeRendererStates(GameObject[] gameObjects, List<OriginalRendererState> originalStates)
	{
		// This only logs, and the swap below still runs.
		if (BakingInvisibleMaterial == null) { Debug.LogError("BakingInvisibleMaterial on Lightmap Room is null. This means that objects that should be inactive during baking will sill contribute indirect lighting!", this); }
		foreach (GameObject go in gameObjects)
		{
			// Inactive children are skipped, but the listed objects themselves were just activated
			// in ConfigureLightsAndObjects.
			Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
			foreach (Renderer renderer in renderers)
			{
				// The state is recorded before any change, so a restore returns the renderer's
				// pre-bake values.
				originalStates.Add(new OriginalRendererState()
				{
					renderer = renderer,
					shadowCastingMode = renderer.shadowCastingMode,
					receiveShadows = renderer.receiveShadows,
					sharedMaterials = renderer.sharedMaterials,
					useLightProbes = renderer.useLightProbes
				});
				renderer.shadowCastingMode = ShadowCastingMode.Off;
				renderer.receiveShadows = false;
				// There is one invisible material per slot, so every submesh is covered.
				Material[] invsMats = new Material[renderer.sharedMaterials.Length];
				for (int i = 0; i < invsMats.Length; i++) { invsMats[i] = BakingInvisibleMaterial; }
				renderer.sharedMaterials = invsMats;
				renderer.useLightProbes = false;
			}
		}
	}

	public void RestoreRendererStates()
	{
		RestoreRendererStates(bakingOriginalRenderStates);
		// Clearing after the restore keeps a second call from reapplying stale states.
		bakingOriginalRenderStates.Clear();
	}

	protected void RestoreRendererStates(List<OriginalRendererState> rendererStates)
	{
		foreach (OriginalRendererState orgState in rendererStates)
		{
			// States are restored in the order they were recorded, and each entry sets back all
			// four values it saved.
			orgState.renderer.shadowCastingMode = orgState.shadowCastingMode;
			orgState.renderer.receiveShadows = orgState.receiveShadows;
			orgState.renderer.sharedMaterials = orgState.sharedMaterials;
			orgState.renderer.useLightProbes = orgState.useLightProbes;
		}
	}
}
