using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Assets.Scripts.BombBinder;
using Assets.Scripts.Missions;
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Mission;
using Newtonsoft.Json;
using log4net;
using DarkTonic.MasterAudio;

/// <summary>
/// One add-on: its folder, ID, manuals and loaded objects, plus every sound group, override and
/// mission it registered, so that Unload can take them out and Reload can put them back.
/// </summary>
public class Mod
{
	protected log4net.ILog logger;

	/// <summary>
	/// List of paths that lead to pdf files that are module manuals.
	/// </summary>
	public List<string> ModuleManualPaths = new List<string>();

	/// <summary>
	/// List of paths that lead to pdf files that are needy module manuals.
	/// </summary>
	public List<string> NeedyModuleManualPaths = new List<string>();

	public List<string> AppendixManualPaths = new List<string>();

	/// <summary>
	/// The ID of the mod.
	/// </summary>
	public string ModID { get; protected set; }

	/// <summary>
	/// The title of the mod.
	/// </summary>
	public string Title { get; protected set; }

	public List<GameObject> ModObjects { get; protected set; }

	/// <summary>
	/// Maps each KM proxy component type to the working component that LoadBundle adds beside it.
	/// Lookup uses the exact runtime type, so a subclass of a KM type is not matched.
	/// </summary>
	protected Dictionary<Type, Type> modTypeMap;

	/// <summary>
	/// The path to this mods settings file that's used to respond to events.
	/// </summary>
	protected string modSettingsPath;

	/// <summary>
	/// The path to this Mod's root directory
	/// </summary>
	protected string modDirectory;

	/// <summary>
	/// The path to this mod's root directory
	/// </summary>
	/// <returns>The mod path.</returns>
	public string GetModPath()
	{
		return modDirectory;
	}

	/// <summary>
	/// Unity Version for the mod, updates the shader if it doesn't match the application's.
	/// </summary>
	protected string modUnityVersion;

	/// <summary>
	/// Scene service objects,
	/// </summary>
	protected List<GameObject> serviceObjects;

	/// <summary>
	/// A collection of sound groups that were added to the MasterAudio prefab at load.
	/// </summary>
	protected Dictionary<string, AudioClip> soundGroups;

	/// <summary>
	/// Sound overrides that were found when the mod was loaded.
	/// </summary>
	protected List<KMSoundOverride> soundOverrides;

	/// <summary>
	/// Tables of contents that were collected in the mod.
	/// </summary>
	protected List<ModTableOfContentsMetaData> tocs;

	/// <summary>
	/// Missions that were collected in the mod.
	/// </summary>
	protected List<ModMission> missions;

	/// <summary>
	/// Creates a new Mod with the given directory, load of game objects not initialized until the load method is called.
	/// </summary>
	/// <param name="dir"></param>
	public Mod(string dir, ModInfo.ModSourceEnum source)
	{
		// All collections must exist before the calls below, because AddModTypes fills modTypeMap.
		ModObjects = new List<GameObject>();
		modTypeMap = new Dictionary<Type, Type>();
		soundOverrides = new List<KMSoundOverride>();
		soundGroups = new Dictionary<string, AudioClip>();
		tocs = new List<ModTableOfContentsMetaData>();
		missions = new List<ModMission>();
		serviceObjects = new List<GameObject>();

		modDirectory = dir;

		// This must run first, because it sets ModID and the logger that the later steps use.
		LoadModInfo();
		CheckModManuals();
		AddModTypes();
	}

	/// <summary>
	/// Check the manual directory if it contains any pdfs.
	/// </summary>
	protected void CheckModManuals()
    {
        // Only .pdf files sitting directly in each subfolder are taken, and the extension check
        // ignores case, so "Wires.PDF" counts. A missing subfolder leaves its list empty.
        if (Directory.Exists(modDirectory + "/Manual"))
        {
            if (Directory.Exists(modDirectory + "/Manual/Modules"))
            {
                string[] filesInManualFolder = Directory.GetFiles(modDirectory + "/Manual/Modules");
                for (int i = 0; i < filesInManualFolder.Length; i++)
                {
                    if (filesInManualFolder[i].ToLower().EndsWith(".pdf"))
                    {
                        ModuleManualPaths.Add(filesInManualFolder[i]);
                    }
                }
            }
            if (Directory.Exists(modDirectory + "/Manual/NeedyModules"))
            {
                string[] filesInManualFolder = Directory.GetFiles(modDirectory + "/Manual/NeedyModules");
                for (int i = 0; i < filesInManualFolder.Length; i++)
                {
                    if (filesInManualFolder[i].ToLower().EndsWith(".pdf"))
                    {
                        NeedyModuleManualPaths.Add(filesInManualFolder[i]);
                    }
                }
            }
            if (Directory.Exists(modDirectory + "/Manual/Appendix"))
            {
                string[] filesInManualFolder = Directory.GetFiles(modDirectory + "/Manual/Appendix");
                for (int i = 0; i < filesInManualFolder.Length; i++)
                {
                    if (filesInManualFolder[i].ToLower().EndsWith(".pdf"))
                    {
                        AppendixManualPaths.Add(filesInManualFolder[i]);
                    }
                }
            }
        }
    }

	/// <summary>
	/// Loads the json data in the mod directory.
	/// </summary>
	protected void LoadModInfo()
	{
		string modInfoPath = modDirectory + "/modInfo.json";
		if (File.Exists(modInfoPath))
		{
			string modInfo = File.ReadAllText(modInfoPath);
			// Nothing here catches JSON errors, so a malformed modInfo.json throws out of the
			// constructor.
			ModInfo info = JsonConvert.DeserializeObject<ModInfo>(modInfo);
			this.ModID = info.ID;
			this.Title = info.Title;
			this.modUnityVersion = info.UnityVersion;
			logger = LogManager.GetLogger("Mod-" + ModID);
		}
		else
		{
			// With no modInfo.json, the folder name becomes the ID and title, e.g.
			// ".../Mods/MyMod" gives "MyMod". All such mods share the "Mod-(UNKNOWN)" logger.
			this.ModID = new DirectoryInfo(modDirectory).Name;
			this.Title = this.ModID;
			logger = LogManager.GetLogger("Mod-(UNKNOWN)");
			logger.Debug("Couldn't find modInfo.json file at path: " + modInfoPath);
		}

		logger.DebugFormat("Mod at path \"{0}\" has ID:\"{1}\"", modDirectory, ModID);
	}

	/// <summary>
	/// Adds the types that are supported by modded game objects.
	/// </summary>
	protected void AddModTypes()
	{
		// Dictionary.Add throws on a duplicate key, so each proxy type may appear once and this
		// must run only once per instance.
		modTypeMap.Add(typeof(KMBomb), typeof(ModBomb));
		modTypeMap.Add(typeof(KMBombModule), typeof(ModBombComponent));
		modTypeMap.Add(typeof(KMNeedyModule), typeof(ModNeedyComponent));
		modTypeMap.Add(typeof(KMBombInfo), typeof(ModBombInfo));
		modTypeMap.Add(typeof(KMGameCommands), typeof(ModGameCommands));
		modTypeMap.Add(typeof(KMGameplayRoom), typeof(ModGameplayRoom));
		modTypeMap.Add(typeof(KMSetupRoom), typeof(ModSetupRoom));
		modTypeMap.Add(typeof(KMHighlightable), typeof(ModHighlightable));
		modTypeMap.Add(typeof(KMSelectable), typeof(ModSelectable));
		modTypeMap.Add(typeof(KMAudio), typeof(ModAudio));
		modTypeMap.Add(typeof(KMService), typeof(ModService));
		modTypeMap.Add(typeof(KMWidget), typeof(ModWidget));
		modTypeMap.Add(typeof(KMGameInfo), typeof(ModGameInfo));
		modTypeMap.Add(typeof(KMGamepad), typeof(ModGamepad));
		modTypeMap.Add(typeof(KMModSettings), typeof(ModSettings));
		modTypeMap.Add(typeof(KMHoldable), typeof(ModHoldable));
	}

	/// <summary>
	/// Errors in LoadSettingsAndAssemblies are logged, not thrown, so a Mod is returned even when
	/// its settings or code failed to load.
	/// </summary>
	public static Mod LoadMod(string path, ModInfo.ModSourceEnum source)
	{
		Mod mod = new Mod(path, source);
		mod.LoadSettingsAndAssemblies();
		return mod;
	}

	public void LoadSettingsAndAssemblies()
	{
		// Settings come before assemblies, so an exception while copying settings also skips
		// assembly loading. Only the exception message is logged.
		try
		{
			LoadModSettings();
			LoadModAssemblies();
			logger.DebugFormat("Load of settings and assemblies for mod \"{0}\" complete.", modDirectory);
		}
		catch (Exception e)
		{
			logger.ErrorFormat("Load of settings and assemblies for mod \"{0}\" failed: {1}", modDirectory, e.Message);
		}

	}

	/// <summary>
	/// Loads the scripting assemblies in the root directory
	/// </summary>
	protected void LoadModAssemblies() {
		logger.Debug("Loading assemblies...");
		//Only in Mod Root
		foreach (string assemblyPath in Directory.GetFiles(modDirectory, "*.dll"))
		{
			string assemblyName = Path.GetFileNameWithoutExtension(assemblyPath);
			//Skip mod assembly, we'll handle that seperately.
			if (!assemblyName.Equals(ModID))
			{
				logger.DebugFormat("Loading \"{0}\"...", assemblyPath);
                byte[] assemblyData = File.ReadAllBytes(assemblyPath);
                // Loading from a byte array leaves the file on disk unopened once it has been
                // read.
                Assembly.Load(assemblyData);
			}
		}

		string modAssembly = Path.Combine(modDirectory, ModID + ".dll");
		if (File.Exists(modAssembly))
		{
			logger.DebugFormat("Loading mod assembly \"{0}\"", modAssembly);
            byte[] assemblyData = File.ReadAllBytes(modAssembly);
            Assembly.Load(assemblyData);
		}
		else
		{
			logger.DebugFormat("No mod assembly ({0}) found for \"{1}\"", modAssembly, ModID);
		}
	}

	/// <summary>
	/// Returns all of the asset bundle files that are in the mod directory.
	/// </summary>
	/// <returns>The asset bundle paths.</returns>
	public List<string> GetAssetBundlePaths()
	{
		List<string> assetBundles = new List<string>();

		// Only root-level "*.bundle" files are listed. The list is empty when there are none.
		foreach (string bundle in Directory.GetFiles(modDirectory, "*.bundle"))
		{
			assetBundles.Add(bundle);
		}

		return assetBundles;
	}

	/// <summary>
	/// Loads the mod settings from file
	/// </summary>
	protected void LoadModSettings()
	{
		// Defaults ship in the mod folder, and the user copy lives at
		// persistentDataPath/Modsettings/<ModID>-settings.txt, e.g. "MyMod-settings.txt".
		// modSettingsPath is set even when the mod has no defaults, so LoadBundle can still hand
		// it to KMModSettings.
		string defaultSettingsPath = modDirectory + "/modSettings.json";
		string userSetingsPath = Application.persistentDataPath + "/Modsettings/";
		modSettingsPath = userSetingsPath + ModID + "-settings.txt";
		if (!Directory.Exists(userSetingsPath))
		{
			Directory.CreateDirectory(userSetingsPath);
		}

		if (!File.Exists(defaultSettingsPath))
			return;
		// We do not overwrite the settings.
		if (!File.Exists(modSettingsPath))
			File.Copy(defaultSettingsPath, modSettingsPath);
	}

	/// <summary>
	/// Replaces shaders from runtime to the game shaders. Also exlcudes certain object from the baker.
	/// </summary>
	/// <param name="obj">Object.</param>
	protected void ReplaceShaders(GameObject obj)
	{
		logger.Debug("Replacing shaders...");
		// Passing true includes inactive children.
		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>(true);

		foreach (Renderer renderer in renderers)
		{
			// i is the material slot index. It is advanced even for null materials so that it
			// stays aligned with KMMaterialInfo.ShaderNames.
			int i = 0;
			foreach (Material material in renderer.sharedMaterials)
			{
				if (material != null && material.shader != null)
				{
					// A shader with the same name in the game build always wins. Otherwise the
					// shader is swapped only when the mod's version does not start with the first
					// three characters of the game's version, e.g. "5.3.4f1" gives "5.3", so a mod
					// built with "5.3.7" keeps its own shader. A null version always counts as a
					// mismatch.
					if (Shader.Find(material.shader.name))
					{
						material.shader = Shader.Find(material.shader.name);
					}
					else if (modUnityVersion == null || !modUnityVersion.StartsWith(Application.unityVersion.Substring(0, 3)))
					{
						if (renderer.gameObject.GetComponent<KMMaterialInfo>() != null)
						{
							// ShaderNames is read by slot index. If the name resolves to the error
							// shader, DiffuseTint is used instead.
							material.shader = Shader.Find(renderer.gameObject.GetComponent<KMMaterialInfo>().ShaderNames[i]);
							if (material.shader.name == "Hidden/InternalErrorShader")
							{
								material.shader = Shader.Find("KT/Mobile/DiffuseTint");
							}
						}
						else if (renderer.gameObject.GetComponent<TextMesh>() != null)
						{
							material.shader = Shader.Find("GUI/KT 3D Text");
						}
						else
						{
							material.shader = Shader.Find("KT/Mobile/DiffuseTint");
						}
					}
				}
				i++;
			}
		}

		//Prevent baking of any meshes that are part of the mod.
		MeshFilter[] meshFilters = obj.GetComponentsInChildren<MeshFilter>(true);
		foreach(MeshFilter meshFilter in meshFilters)
		{
			// AddComponent runs on every call, so calling ReplaceShaders twice on the same object
			// adds a second component.
			ExcludeFromTexturePack excludeFromTexturePack = meshFilter.gameObject.AddComponent<ExcludeFromTexturePack>();
			excludeFromTexturePack.ExcludeFromRuntime = true;
		}
	}

	/// <summary>
	/// Load the mod into Unity from a bundle.
	/// </summary>
	/// <param name="bundle">Bundle.</param>
	public void LoadBundle(AssetBundle bundle)
	{
		logger.Debug("Loading GameObjects...");
		// Order is GameObjects, then missions, then tables of contents, then audio clips. Each
		// item is also recorded locally so Unload and Reload can act on it later.
		GameObject[] gameObjects = bundle.LoadAllAssets<GameObject>();
		foreach (GameObject gameObject in gameObjects)
		{
			logger.DebugFormat("Loading GameObject: {0}", gameObject.name);
			ModSource modSource = gameObject.AddComponent<ModSource>();
			modSource.ModName = ModID;
			// Load new versions of KM* scripts from the mod
			foreach (MonoBehaviour script in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
			{
				// Components whose script can't be resolved come back as null entries.
				if (script == null)
					continue;
				Type moddedType;
				// The KM proxy is left in place, because the added component reads its settings
				// from it in Awake (ModHighlightable and ModHoldable do this).
				bool hasModdedType = modTypeMap.TryGetValue(script.GetType(), out moddedType);
				if (hasModdedType)
				{
					//Add modded type, remove proxy.
					script.gameObject.AddComponent(moddedType);

					// Only these three types need setup after they are added.
					if (moddedType == typeof(ModAudio))
					{
						script.gameObject.GetComponent<ModAudio>().ModName = ModID;
					}
					else if (moddedType == typeof(ModBombComponent))
					{
						script.gameObject.GetComponent<ModBombComponent>().OnLoadFromBundle();
					}
					else if (moddedType == typeof(ModNeedyComponent))
					{
						(script.gameObject.GetComponent<ModNeedyComponent>()).OnLoadFromBundle();
					}
				}
				// An override is applied at once and also kept, so Unload can restore the original
				// group and Reload can apply it again.
				if (script.GetType() == typeof(KMSoundOverride))
				{
					soundOverrides.Add((KMSoundOverride)script);
					HandleSoundOverride((KMSoundOverride)script);
				}
			}
			
			// Each KMModSettings is pointed at the user copy of the settings, not the defaults,
			// and then refreshed.
			KMModSettings[] modSettings = gameObject.GetComponentsInChildren<KMModSettings>(true);
			foreach (KMModSettings modSetting in modSettings)
			{
				modSetting.SettingsPath = modSettingsPath;
				modSetting.RefreshSettings();
			}
			// Shaders are replaced after the component swap, on the whole hierarchy.
			ReplaceShaders(gameObject);
			ModObjects.Add(gameObject);
		}

		logger.DebugFormat("Loading KMMissions...");
		KMMission[] kmMissions = bundle.LoadAllAssets<KMMission>();
		foreach (KMMission kmMission in kmMissions)
		{
			logger.DebugFormat("Loading KMMission: {0}", kmMission.ID);
			ModMission modMission = ScriptableObject.CreateInstance<ModMission>();
			modMission.ConfigureFrom(kmMission, ModID);
			// The same instance goes into ModManager and the local list, so RemoveMissions can
			// remove it by reference.
			ModManager.Instance.ModMissions.Add(modMission);
			missions.Add(modMission);
		}

		logger.DebugFormat("Loading KMMissionTableOfContents...");
		KMMissionTableOfContents[] kmTableOfContents = bundle.LoadAllAssets<KMMissionTableOfContents>();
		foreach (KMMissionTableOfContents kmToc in kmTableOfContents)
		{
			logger.DebugFormat("Loading KMMissionTableOfContents: {0}", kmToc.Title);
			ModTableOfContentsMetaData modTableOfContents = new ModTableOfContentsMetaData();
			modTableOfContents.ConfigureFrom(kmToc, ModID);
			ModManager.Instance.ModMissionToCs.Add(modTableOfContents);
			tocs.Add(modTableOfContents);
		}

		logger.Debug("Loading AudioClips...");
		AudioClip[] audioClips = bundle.LoadAllAssets<AudioClip>();
		foreach (AudioClip audioClip in audioClips)
		{
			// Group names are prefixed with the ID, e.g. "MyMod_beep". Two clips with the same
			// name in one mod make soundGroups.Add throw.
			string audioName = ModID + "_" + audioClip.name;
			logger.DebugFormat("Loading AudioClip: {0}", audioName);

			List<AudioClip> clips = new List<AudioClip>();
			clips.Add(audioClip);

			AddAudioClipsToGroup(clips, audioName, 32);
			// The clip is kept so AddSoundGroups can rebuild the group after Unload.
			soundGroups.Add(audioName, audioClip);
		}
	}

	/// <summary>
	/// Add a group of audio clip as a DynamicSoundGroup to the MasterAudio prefab.
	/// </summary>
	/// <param name="audioClips">The audio clips</param>
	/// <param name="groupName">Name of group of clips</param>
	/// <param name="voiceCount">How many audio clips within this group can be played simultaneously</param>
	protected void AddAudioClipsToGroup(List<AudioClip> audioClips, string groupName, int voiceCount)
	{

		// Builds one group object with one child variation per clip. Every variation has weight
		// 10, so all are equally likely. voiceCount caps how many play at once.
		GameObject soundObject = new GameObject(groupName);
		DynamicSoundGroup dynamicSoundGroup = soundObject.AddComponent<DynamicSoundGroup>();
		dynamicSoundGroup.groupVariations = new List<DynamicGroupVariation>();
		foreach (AudioClip audioClip in audioClips)
		{
			GameObject variantObject = new GameObject(groupName);
			AudioSource audioSource = variantObject.AddComponent<AudioSource>();
			audioSource.clip = audioClip;
			audioSource.playOnAwake = false;
			DynamicGroupVariation variation = variantObject.AddComponent<DynamicGroupVariation>();
			variation.weight = 10;
			variantObject.transform.parent = soundObject.transform;
			dynamicSoundGroup.groupVariations.Add(variation);
		}
		dynamicSoundGroup.voiceLimitCount = voiceCount;
		MasterAudio.CreateSoundGroup(dynamicSoundGroup, groupName, true);
	}

	/// <summary>
	/// Snapshot of a live group: its distinct clips in variation order, plus its voice limit.
	/// Duplicate variations collapse to one clip.
	/// </summary>
	protected ModManager.SoundOverride GetSoundOverrideFromGroup(MasterAudioGroup group)
	{
		List<AudioClip> clips = new List<AudioClip>();
		foreach (SoundGroupVariation variation in group.groupVariations)
		{
			AudioSource source = variation.gameObject.GetComponent<AudioSource>();
			if (!clips.Contains(source.clip))
			{
				clips.Add(source.clip);
			}
		}

		return new ModManager.SoundOverride()
		{
			VoiceCount = group.voiceLimitCount,
			Clips = clips
		};
	}

	/// <summary>
	/// Handle the a modded sound override.
	/// </summary>
	/// <param name="soundOverride">The KMSoundOverride component</param>
	protected void HandleSoundOverride(KMSoundOverride soundOverride)
	{
		string soundGroupName = string.Empty;
		bool overriddenGroup = ModSoundMap.GroupNameMap.TryGetValue(soundOverride.OverrideEffect, out soundGroupName);

		// Used only when the group exists but GrabGroup returns nothing.
		int voiceCount = 1;
		// Only override if the group exists
		if (MasterAudio.GetGroupInfo(soundGroupName) != null)
		{
			var variationGroup = MasterAudio.GrabGroup(soundGroupName, true);
			if (variationGroup != null)
			{
				var overrideBackup = GetSoundOverrideFromGroup(variationGroup);

				// The backup is taken before the group is deleted. RemoveSoundOverrides rebuilds
				// the group from it.
				ModManager.Instance.BackupSoundOverride(soundOverride.OverrideEffect, overrideBackup);
				voiceCount = overrideBackup.VoiceCount;
			}

			// The group is deleted and recreated under the same name, with the main clip first and
			// null extra variants skipped.
			MasterAudio.DeleteSoundGroup(soundGroupName);

			List<AudioClip> clips = new List<AudioClip>();
			clips.Add(soundOverride.AudioClip);
			if (soundOverride.AdditionalVariants != null)
			{
				foreach (AudioClip variant in soundOverride.AdditionalVariants)
				{
					if (variant != null)
						clips.Add(variant);
				}
			}

			AddAudioClipsToGroup(clips, soundGroupName, voiceCount);
		}
	}

	/// <summary>
	/// Get a modded script component from the list of ModObjects
	/// </summary>
	/// <returns>The mod object.</returns>
	/// <typeparam name="T">The scripting component to get.</typeparam>
	public List<T> GetModObjects<T>()
	{
		// Only root objects in ModObjects are checked, not their children. The result is empty
		// when none match.
		List<T> scripts = new List<T>();
		foreach (GameObject obj in ModObjects)
		{
			if (obj.GetComponent<T>() != null)
			{
				scripts.Add(obj.GetComponent<T>());
			}
		}

		return scripts;
	}

	/// <summary>
	/// Adds a service object that is attached to loaded modded BombComponent or BombComponent proxy component.
	/// </summary>
	/// <param name="serviceObject">Service object.</param>
	public void AddServiceObject(GameObject serviceObject)
	{
		serviceObjects.Add(serviceObject);
	}

	/// <summary>
	/// Adds the sound groups that this Mod created to the MasterAudio prefab
	/// </summary>
	public void AddSoundGroups()
	{
		foreach (string groupName in soundGroups.Keys)
		{
			List<AudioClip> clips = new List<AudioClip>();
			clips.Add(soundGroups[groupName]);
			AddAudioClipsToGroup(clips, groupName, 32);
		}
	}

	/// <summary>
	/// Adds the sound overrides of this Mod to the MasterAudio prefab.
	/// </summary>
	public void AddSoundOverrides()
	{
		foreach (KMSoundOverride soundOverride in soundOverrides)
		{
			HandleSoundOverride(soundOverride);
		}
	}

	/// <summary>
	/// Adds the missions of this Mod to the mods missions list in the ModManager
	/// </summary>
	public void AddMissions()
	{
		foreach (ModMission mission in missions)
		{
			ModManager.Instance.ModMissions.Add(mission);
		}
		foreach (ModTableOfContentsMetaData toc in tocs)
		{
			ModManager.Instance.ModMissionToCs.Add(toc);
		}
	}

	// Called by ModManager since internally it doesn't know anything about mods, 
	// it's up to the mod to call this method when it wants the created service game objects to be removed from the scene.
	public void RemoveServiceObjects()
	{
		foreach (GameObject obj in serviceObjects)
		{
			// Destroy takes effect at the end of the frame, not immediately.
			UnityEngine.Object.Destroy(obj);
		}
	}

	/// <summary>
	/// Removes the sound groups that were added by this mod
	/// </summary>
	protected void RemoveSoundGroups()
	{
		// Entries stay in soundGroups so that Reload can add them again.
		foreach (string groupName in soundGroups.Keys)
		{
			MasterAudio.DeleteSoundGroup(groupName);
		}
	}

	/// <summary>
	/// Restores any sound overrides that were overwritten by this mod
	/// </summary>
	protected void RemoveSoundOverrides()
	{
		foreach (KMSoundOverride soundOverride in soundOverrides)
		{
			string groupKey;
			bool overrideGroup = ModSoundMap.GroupNameMap.TryGetValue(soundOverride.OverrideEffect, out groupKey);
			var backup = ModManager.Instance.GetSoundOverrideBackup(soundOverride.OverrideEffect);

			// The group is restored only when the effect maps to a group and a backup with clips
			// exists. Otherwise the overridden group stays.
			if (overrideGroup && backup.Clips != null)
			{
				MasterAudio.DeleteSoundGroup(groupKey);
				AddAudioClipsToGroup(backup.Clips, groupKey, backup.VoiceCount);
			}
		}
	}

	/// <summary>
	/// Removes the missions of this mod from the mission list in the ModManager
	/// </summary>
	protected void RemoveMissions()
	{
		foreach (ModMission mission in missions)
		{
			// List.Remove takes out one occurrence each, matched against the instances added in
			// LoadBundle or AddMissions.
			ModManager.Instance.ModMissions.Remove(mission);
		}
		foreach (ModTableOfContentsMetaData toc in tocs)
		{
			ModManager.Instance.ModMissionToCs.Remove(toc);
		}
	}


	/// <summary>
	/// Activates this mod again
	/// </summary>
	public void Reload()
	{
		// Meant to follow Unload. Calling it twice without an Unload in between adds each mission
		// and table of contents twice.
		AddSoundGroups();
		AddSoundOverrides();
		AddMissions();
	}

	/// <summary>
	/// Deactivates this mod
	/// </summary>
	public void Unload()
	{
		// Overrides are restored after the mod's own groups are gone, then missions are withdrawn.
		RemoveSoundGroups();
		RemoveSoundOverrides();
		RemoveMissions();
	}
}
