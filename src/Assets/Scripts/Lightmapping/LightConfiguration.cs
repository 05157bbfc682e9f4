/*
 * Serializable settings for one lighting setup of a LightmapRoom. It holds the lights to switch,
 * the ambient values and GI overrides used while baking, separate ambient values for runtime, the
 * objects to hide during a bake or at runtime, and the baked results. LightmapRoom.SetConfig
 * applies the runtime half, and ConfigureLightsAndObjects with isBaking applies the baking half.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Lightmapping
{
	[Serializable]
	public class LightConfiguration
	{
		public string Name;
		/// <summary>
		/// LightmapRoom raises OnLightsOn when this is true and OnLightsOff when it is false. It
		/// also returns this flag from LightsOn.
		/// </summary>
		[Tooltip("Meta-data used to determine which light events to send out when the active configuration changes.")]
		public bool RoomLightsOn = true;

		/// <summary>
		/// Every light of every configuration is disabled first. Those in the active one are then
		/// enabled depending on whether they carry RuntimeOnlyLight and whether a bake is running.
		/// </summary>
		public Light[] Lights;
		[Tooltip("Baking abmient light colour.")]
		public Color BakingAmbient;
		[Tooltip("Baking abmient intensity. How much the light from the Ambient Source affects the scene.")]
		[Range(0.0f, 1.0f)]
		public float BakingAmbientIntensity;

		[Tooltip("Beyond this distance a ray is considered to be unoccluded. Overrides Baked GI setting in Lighting window.")]
		public float BakingAoMaxDistance = 1f;
		[Tooltip("Scale for indirect lighting. Overrides Indirect Intensity setting in Lighting window. Scales indirect lighting. Indirect is composed of bounce, emission and ambient lighting. Changes the amount of indirect light within the scene. Used for realtime and baked lightmaps.")]
		[Range(0f, 5f)]
		public float IndirectOutputScale = 1f;
		[Tooltip("Boost the albedo. Overrides Bounce Boost setting in Lighting window. When light bounces off a surface it is multiplied by the albedo of this surface. This values intensifies albedo and thus affects how strong the light bounces from one surface to the next. Used for realtime and baked lightmaps.")]
		[Range(1f, 10f)]
		public float BounceBoost = 1f;

		[Tooltip("Whether to use DXT1 compression on the generated lightmaps. Applied to LightmapEditorSettings.textureCompression right before baking.")]
		public bool DXT1Compression = true;

		/// <summary>
		/// LightmapRoom keeps these active during a bake. It swaps their renderers to the invisible
		/// baking material and turns off their shadows, then restores both through
		/// RestoreRendererStates.
		/// </summary>
		[Tooltip("Game Objects in this list will be deactivated when baking. Also, they will be activated for any other light configuration which does not also include the game object in its list.")]
		public GameObject[] LightmapInactiveGameObjects;

		[Tooltip("Realtime abmient light colour.")]
		public Color Ambient;
		[Tooltip("Realtime abmient intensity. How much the light from the Ambient Source affects the scene.")]
		[Range(0.0f, 1.0f)]
		public float AmbientIntensity;

		/// <summary>
		/// At runtime these are deactivated only while this configuration is active. Switching
		/// configurations first reactivates every listed object in all configurations.
		/// </summary>
		[Tooltip("Game Objects in this list will be deactivated when at runtime. Also, they will be activated for any other light configuration which does not also include the game object in its list.")]
		public GameObject[] RealtimeInactiveGameObjects;

		/// <summary>
		/// This is not saved. LightmapRoom.RefreshLightMaps rebuilds it from LightMapTextures, one
		/// entry per texture in name order. The empty default means a configuration used before
		/// that refresh fails the length check in SetConfig and logs an error.
		/// </summary>
		[NonSerialized]
		public LightmapData[] LightMaps = new LightmapData[0];
		[HideInInspector]
		public Texture2D[] LightMapTextures;
		[HideInInspector]
		public LightProbes LightProbes;
		/// <summary>
		/// Only the default configuration's entries are pushed onto renderers, in
		/// LightmapRoom.Awake.
		/// </summary>
		[HideInInspector]
		public RendererInfo[] RendererInfoData;
	} // class: LightConfiguration
} // namespace
