/*
 * Finds, loads, unloads and tracks game mods and the content they add. Metadata for each mod
 * folder, from the local mods folder and from the folders the active service reports, is read into
 * InstalledModInfos. CheckAndLoadMods then unloads loaded mods that are now on the disabled list,
 * loads the enabled mods of each source (one at a time or up to three at once), registers their
 * services and modules, and rebuilds the combined PDF manual. Loaded mods live in loadedMods keyed
 * by folder path. Unloaded ones move to unloadedMods so that re-enabling them skips reading their
 * bundles again. Query methods such as GetBombs or GetSolvableBombModules read only from these
 * shared collections, so they reflect what the last load pass left loaded.
 */
using Assets.Scripts.BombBinder;
using Assets.Scripts.Missions;
using Assets.Scripts.Mods;
using Assets.Scripts.Mods.Screens;
using Assets.Scripts.Platform;
using Assets.Scripts.Services;
using Assets.Scripts.Settings;
using Events;
using Newtonsoft.Json;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Provides functionality for loading and processing mod data.
/// </summary>
public class ModManager : MonoBehaviour
{
    /// <summary>
    /// Progress snapshot passed to OnLoadingStatusChange. Only the fields relevant to the state are
    /// filled. Disabling and Loading set a 1-based item number and a total. BuildingManual and
    /// LoadComplete leave every other field at its default.
    /// </summary>
    public struct LoadingStatus
    {
        public enum State
        {
            Loading, Disabling, BuildingManual, LoadComplete
        }

        /// <summary>
        /// Phase of CheckAndLoadMods this snapshot belongs to.
        /// </summary>
        public State CurrentState;
        public string CurrentModName;
        /// <summary>
        /// 1-based position within the current phase. For example, the third of five mods being
        /// loaded reports 3 of 5.
        /// </summary>
        public int CurrentItemNum;
        public int TotalItemNum;
        public string CurrentFileName;
        /// <summary>
        /// Set only by the Loading snapshots; Disabling snapshots leave it at the enum default.
        /// </summary>
        public ModInfo.ModSourceEnum CurrentModType;
    }

    /// <summary>
    /// Saved sound settings for one effect, kept so the game can put them back after mods stop
    /// overriding that sound.
    /// </summary>
    public struct SoundOverride
    {
        public int VoiceCount;
        public List<AudioClip> Clips;
    }

    /// <summary>
    /// Singleton instance of the ModManager.
    /// </summary>
    public static ModManager Instance;

    /// <summary>
    /// Whether or not any mods have ever been unloaded without performing a full restart of the application.
    /// </summary>
    public bool HaveModsEverBeenUnloaded { get; protected set; }

    /// <summary>
    /// A list of mod missions.
    /// </summary>
    public List<Mission> ModMissions { get; protected set; }

    /// <summary>
    /// Information about which mod's provide a mission which mission is from which modSource.
    /// </summary>
    public List<TableOfContentsMetaData> ModMissionToCs { get; protected set; }

    /// <summary>
    /// The default prefabs to use (ie.  never override functionality for things that must be within a GameplayState).
    /// </summary>
    public ModDefaultPrefabs ModDefaultPrefabs;

    /// <summary>
    /// The modInfo for the mods which have been installed but may not be loaded/enabled.
    /// </summary>
    public Dictionary<string, ModInfo> InstalledModInfos { get; protected set; }

    /// <summary>
    /// Used as preview for mods with no icon on the workshop or locally.
    /// </summary>
    public Texture2D PlaceHolderTexture { get; protected set; }

    /// <summary>
    /// Receives every LoadingStatus built during CheckAndLoadMods, after it is written to the debug
    /// log. It may be null, in which case only the log entry is made.
    /// </summary>
    public System.Action<LoadingStatus> OnLoadingStatusChange;

    /// <summary>
    /// Session flag set by EnableMods and DisableMods. AreModsEnabled also treats mods as on when
    /// the player's UseModsAlways setting is true, whatever this flag holds.
    /// </summary>
    protected bool modsEnabled = false;

    /// <summary>
    /// When true, a one-second wait is inserted after each sequential load and each unload, slowing
    /// the progress display down.
    /// </summary>
    protected bool slowModLoading = false;

    /// <summary>
    /// Mods currently active, keyed by their folder path. Keys always match the paths used in
    /// InstalledModInfos and the disabled-path list.
    /// </summary>
    protected Dictionary<string, Mod> loadedMods;

    /// <summary>
    /// A dictionary of the unloaded mods with their paths as a keys.
    /// </summary>
    /// <remarks>
    /// Unloaded mods are disabled mods which have been previously loaded.  Unloaded mods may be reloaded to save performance when re-enabling mods.
    /// Once the user has unloaded mods, they will have to restart the application to completely reset the state.
    /// </remarks>
    protected Dictionary<string, Mod> unloadedMods;

    /// <summary>
    /// A dictionary of the loaded bomb components from mods with their ModuleIDs as keys.
    /// </summary>
    protected Dictionary<string, BombComponent> loadedBombComponents;

    /// <summary>
    /// A dictionary of sound overrides to restore when mods are disabled.
    /// </summary>
    protected Dictionary<KMSoundOverride.SoundEffect, SoundOverride> soundOverrideBackups;

    /// <summary>
    /// A dictionary of the locally cached preview textures from imported mods with their ModID as keys.
    /// </summary>
    protected Dictionary<string, Texture2D> localPreviewImageCache;

    /// <summary>
    /// Shared log4net logger for all ModManager instances.
    /// </summary>
    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ModManager));

    public static int MOD_QUALITY_INDEX = 2;
    /// <summary>
    /// Relative folder, so it is resolved against the process's current working directory, not the
    /// application's data path.
    /// </summary>
    public static string MOD_PATH = "mods";

    /// <summary>
    /// Sets up the singleton and every collection before any other method runs. Other methods
    /// assume these collections are non-null, so they must not be called on an instance whose Awake
    /// has not run.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        // Keeps the manager and its child objects alive across scene loads, so loaded mods and
        // registered modules persist between scenes.
        DontDestroyOnLoad(gameObject);

        loadedMods = new Dictionary<string, Mod>();
        unloadedMods = new Dictionary<string, Mod>();
        InstalledModInfos = new Dictionary<string, ModInfo>();
        loadedBombComponents = new Dictionary<string, BombComponent>();
        ModMissions = new List<Mission>();
        ModMissionToCs = new List<TableOfContentsMetaData>();
        soundOverrideBackups = new Dictionary<KMSoundOverride.SoundEffect, SoundOverride>();
        localPreviewImageCache = new Dictionary<string, Texture2D>();
        HaveModsEverBeenUnloaded = false;
        // The fallback preview image; GetLocalPreviewTexture returns it when a local preview
        // cannot be read.
        PlaceHolderTexture = Resources.Load<Texture2D>("PC/Textures/ModCog");
    }

    /// <summary>
    /// Returns whether mods are currently enabled.
    /// </summary>
    /// <returns>Whether mods are currently enabled.</returns>
    public bool AreModsEnabled()
    {
        // The player setting can force mods on even after DisableMods has cleared the session
        // flag.
        return modsEnabled || PlayerSettingsManager.Instance.PlayerSettings.UseModsAlways;
    }

    /// <summary>
    /// Enables mods and loads them if they have not already been loaded.
    /// </summary>
    public void EnableMods()
    {
        logger.Info("EnableMods");

        // Metadata is refreshed on every call, even when mods were already enabled, so a folder
        // added since the last call shows up in InstalledModInfos.
        ReloadModMetaData();

        var oldModsEnabled = modsEnabled;
        modsEnabled = true;

        // Instantiate default prefabs if there aren't any
        if (ModDefaultPrefabs == null)
        {
            // The default prefabs are created only once per manager and parented under it. Because
            // of DontDestroyOnLoad on the manager, they survive scene changes together with it.
            ModDefaultPrefabs = Instantiate(Resources.Load<GameObject>(Assets.Scripts.Platform.AbstractPlatformUtil.Instance.GetResourcesPath() + "/Prefabs/Mods/ModDefaultPrefabs"),
                                            Vector3.zero,
                                            Quaternion.identity).GetComponent<ModDefaultPrefabs>();
            ModDefaultPrefabs.transform.parent = transform;
        }

        // The event fires only on a false-to-true transition, so calling EnableMods twice raises
        // it once.
        if (oldModsEnabled != modsEnabled && GameEvents.OnModsEnabled != null)
        {
            GameEvents.OnModsEnabled(modsEnabled);
        }
    }

    /// <summary>
    /// Disables mods.
    /// </summary>
    public void DisableMods()
    {
        logger.Info("DisableMods");

        bool oldModsEnabled = modsEnabled;
        modsEnabled = false;

        // Mirrors EnableMods: listeners hear only a real true-to-false change. Nothing is unloaded
        // here; unloading happens in the next CheckAndLoadMods pass.
        if (oldModsEnabled != modsEnabled && GameEvents.OnModsEnabled != null)
        {
            GameEvents.OnModsEnabled(modsEnabled);
        }
    }


    /// <summary>
    /// Checks to see if there are any mods available.
    /// </summary>
    /// <returns>Whether or not there are any mods available.</returns>
    public bool ModsFound()
    {
        // Without platform support the folders are not inspected at all, so this returns false
        // even when mod folders exist.
        if (!AbstractPlatformUtil.Instance.AreModsSupported())
        {
            return false;
        }

        // If there are folders in the mods folder ...
        if (Directory.Exists(MOD_PATH) && Directory.GetDirectories(MOD_PATH).Length > 0)
        {
            return true;
        }
        // ... or there are folders in the service folder
        else if (AbstractServices.Instance.GetModFolders().Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rebuilds InstalledModInfos from scratch: it is cleared, then one entry per folder path is
    /// added from the local source and then the service source. Keys are folder paths, so each path
    /// must be unique across both sources, because Dictionary.Add throws on a repeated key.
    /// </summary>
    public void ReloadModMetaData()
    {
        logger.Info("Loading all mod meta-data");

        InstalledModInfos.Clear();

        List<ModInfo.ModSourceEnum> modSources = new List<ModInfo.ModSourceEnum>();
        // Always add local sources
        modSources.Add(ModInfo.ModSourceEnum.Local);

        // Add service-based sources
        modSources.Add(AbstractServices.Instance.GetModSource());

        foreach (ModInfo.ModSourceEnum modSource in modSources)
        {
            List<string> modPaths = GetAllModPathsFromSource(modSource);
            foreach (string modPath in modPaths)
            {
                InstalledModInfos.Add(modPath, GetModInfoFromPath(modPath, modSource));
            }
        }

        logger.InfoFormat("Mod meta-data load complete. {0} mods installed.", InstalledModInfos.Count);
    }

    public bool ShouldShowModBrochure()
    {
        // The brochure is shown when mod folders exist, or when the service offers a workshop even
        // if nothing is installed yet.
        return ModsFound() || AbstractServices.Instance.SupportsWorkshop();
    }

    /// <summary>
    /// Builds the ModInfo for one mod folder. It reads modInfo.json, stamps the folder path and
    /// source, and adds source-specific data. A missing or unparsable JSON file does not fail the
    /// call: it yields a stub whose ID is the folder name and whose Author text reports the parse
    /// error.
    /// </summary>
    protected ModInfo GetModInfoFromPath(string path, ModInfo.ModSourceEnum source)
    {
        ModInfo modInfo;
        string jsonPath = Path.Combine(path, "modInfo.json");

        try
        {
            modInfo = JsonConvert.DeserializeObject<ModInfo>(File.ReadAllText(jsonPath));
        }
        catch (Exception e)
        {
            logger.WarnFormat("Failed to read modInfo.json from path \"{0}\": {1}", path, e.Message);
            modInfo = new ModInfo { ID = new DirectoryInfo(path).Name, Title = path, Author = "Error parsing modInfo.json" };
        }

        // These two fields are always overwritten from the arguments, whatever the JSON held.
        modInfo.FilePath = path;
        modInfo.ModSource = source;

        // Get extra data based on source
        switch (source)
        {
            default:
            case ModInfo.ModSourceEnum.Invalid:
                break;
            case ModInfo.ModSourceEnum.SteamWorkshop:
                // If the steamworkshop info is missing from the modInfo.json file, then
                // assume that the folder name of the mod is the same as its file ID.
                if (modInfo.SteamInfo == null || modInfo.SteamInfo.PublishedFileID == 0)
                {
                    ulong fileID;
                    // The folder name is treated as the workshop file ID. For example, a path
                    // ending in a folder named 123456 gives fileID 123456. A name that is not a
                    // whole number leaves the SteamInfo as it was.
                    bool success = ulong.TryParse(Path.GetFileNameWithoutExtension(path), out fileID);

                    if (success)
                    {
                        // If the workshop cache has the entry for the mod, use that ModInfo.  Ultimately produces more accurate results.
                        ModInfo workshopInfo = SteamWorkshopRequestManager.Instance.GetCachedModInfo(fileID);
                        if (workshopInfo != null)
                        {
                            // The cached workshop entry replaces the parsed one, but the version
                            // fields, motion-controls flag and file path are copied over from the
                            // local JSON first, so the values tied to the installed files are
                            // kept.
                            workshopInfo.Version = modInfo.Version;
                            workshopInfo.UnityVersion = modInfo.UnityVersion;
                            workshopInfo.MotionControlsSupport = modInfo.MotionControlsSupport;
                            workshopInfo.FilePath = modInfo.FilePath;
                            workshopInfo.ModSource = ModInfo.ModSourceEnum.SteamWorkshop;
                            modInfo = workshopInfo;
                        }
                        else
                        {
                            if (modInfo.SteamInfo == null)
                            {
                                modInfo.SteamInfo = new SteamWorkshopInfo();
                            }
                            modInfo.SteamInfo.PublishedFileID = fileID;
                        }
                    }
                }
                break;
            case ModInfo.ModSourceEnum.Local:
                // Construct the expected location of the thumbnail
                string expectedThumbnailLocation = System.IO.Path.Combine(path, "previewImage.png");

                // Set to expected thumbnail location, whether or not it exists.
                modInfo.PreviewTextureURL = expectedThumbnailLocation;

                // Get the folder size if it isn't available.
                if (modInfo.FilesizeInBytes == 0)
                {
                    try
                    {
                        // Sums the length of every file under the folder, recursively, and casts
                        // the long total to int. Any I/O error is logged and leaves the size at 0.
                        modInfo.FilesizeInBytes = (int)new DirectoryInfo(path).GetFiles("*.*", SearchOption.AllDirectories).Sum(file => file.Length);
                    }
                    catch (Exception e)
                    {
                        logger.WarnFormat("Failed to calculate directory size for local mod: {0}", e.Message);
                    }
                }
                break;
        }

        return modInfo;
    }

    /// <summary>
    /// Returns a preview for a local mod, cached by mod ID. On a cache miss it decodes
    /// previewImage.png if the file exists, otherwise it uses PlaceHolderTexture. The placeholder
    /// is cached too, so a failed read is not retried until CheckAndLoadMods clears the cache at
    /// the end of its pass. Two mods sharing an ID share one cache entry.
    /// </summary>
    public Texture2D GetLocalPreviewTexture(ModInfo modInfo)
    {
        if (localPreviewImageCache.ContainsKey(modInfo.ID))
        {
            return localPreviewImageCache[modInfo.ID];
        }

        Texture2D texture = null;

        try
        {
            if (System.IO.File.Exists(modInfo.PreviewTextureURL))
            {
                // The 2x2 size is only a starting size; LoadImage replaces it with the decoded
                // image's dimensions.
                texture = new Texture2D(2, 2);
                texture.LoadImage(System.IO.File.ReadAllBytes(modInfo.PreviewTextureURL));
                texture.name = "local_preview_" + modInfo.ID;
            }
        }
        catch (Exception e)
        {
            logger.WarnFormat("Failed to read previewImage.png from path \"{0}\": {1}", modInfo.PreviewTextureURL, e.Message);
        }

        if (texture == null)
        {
            texture = PlaceHolderTexture;
        }
        localPreviewImageCache.Add(modInfo.ID, texture);
        return texture;
    }

    /// <summary>
    /// Local always reads the mods folder. Any other source is served only when it matches the
    /// active service's source; an Invalid service source gives an empty list, and a mismatched
    /// source throws.
    /// </summary>
    public List<string> GetAllModPathsFromSource(ModInfo.ModSourceEnum source)
    {
        if (source == ModInfo.ModSourceEnum.Local)
        {
            return GetModPathsFromFolder();
        }
        else if (AbstractServices.Instance.GetModSource() == source)
        {
            switch (source)
            {
                default:
                case ModInfo.ModSourceEnum.Invalid:
                    return new List<string>();
                case ModInfo.ModSourceEnum.SteamWorkshop:
                    return GetModPathsFromService();
            }
        }
        else
        {
            throw new Exception(string.Format("Requested mods from source {0} but the current services is for source {1}", source, AbstractServices.Instance.GetModSource()));
        }
    }

    public List<string> GetDisabledModPaths()
    {
        // Returns a copy, so callers can edit the list without touching the stored settings until
        // they assign it back.
        return new List<string>(ModSettingsManager.Instance.ModSettings.DisabledModPaths);
    }

    public List<string> GetEnabledModPaths(ModInfo.ModSourceEnum source)
    {
        // Except is a set difference, so the result also drops duplicate paths. For example, paths
        // A, B, C with B disabled give A, C.
        return GetAllModPathsFromSource(source).Except(GetDisabledModPaths()).ToList();
    }

    protected void UpdateLoadingStatus(LoadingStatus status)
    {
        logger.DebugFormat("Status: {0} {1} of {2} ModName: {3} FilePath: {4}", status.CurrentState, status.CurrentItemNum, status.TotalItemNum, status.CurrentModName, status.CurrentFileName);

        if (OnLoadingStatusChange != null)
        {
            OnLoadingStatusChange.Invoke(status);
        }
    }

    /// <summary>
    /// Prefers installed metadata and falls back to the loaded mod's own title. The fallback covers
    /// a mod that is still loaded but whose folder is no longer installed, such as one being
    /// unloaded after removal.
    /// </summary>
    protected string GetModTitle(string path)
    {
        if (InstalledModInfos.ContainsKey(path))
        {
            return InstalledModInfos[path].Title;
        }
        else if (loadedMods.ContainsKey(path))
        {
            return loadedMods[path].Title;
        }

        return "Unknown";
    }

    /// <summary>
    /// Main load pass, run as a Unity coroutine. Nothing happens unless the platform supports mods
    /// and they are enabled. The order matters: metadata is refreshed first, then disabled mods are
    /// unloaded, then enabled ones are loaded, and only then is the manual built. That way the
    /// manual and the module registry reflect the final set of loaded mods.
    /// </summary>
    public IEnumerator CheckAndLoadMods()
    {
        if (AbstractPlatformUtil.Instance.AreModsSupported() && AreModsEnabled())
        {
            ReloadModMetaData();

            // Unload all loaded mods that are now disabled
            List<string> disabledModPaths = GetDisabledModPaths();
            int unloadProgress = 1;
            // Counts only disabled paths that are actually loaded. For example, with three
            // disabled paths of which one is loaded, the status reads 1 of 1.
            int unloadTotal = disabledModPaths.Intersect(loadedMods.Keys).Count();
            foreach (string disabledPath in disabledModPaths)
            {
                if (!string.IsNullOrEmpty(disabledPath) && loadedMods.ContainsKey(disabledPath))
                {
                    // Set once any mod is unloaded and never cleared by this class.
                    HaveModsEverBeenUnloaded = true;
                    UpdateLoadingStatus(new LoadingStatus
                    {
                        CurrentState = LoadingStatus.State.Disabling,
                        CurrentItemNum = unloadProgress,
                        TotalItemNum = unloadTotal,
                        CurrentModName = GetModTitle(disabledPath),
                        CurrentFileName = disabledPath,
                    });

                    // Waiting on the nested coroutine means the next mod starts only after this
                    // unload finishes.
                    yield return UnloadMod(disabledPath);
                    if (slowModLoading)
                    {
                        yield return new WaitForSeconds(1);
                    }
                    unloadProgress++;
                }
            }

            // Always load local mods
            List<ModInfo.ModSourceEnum> modSources = new List<ModInfo.ModSourceEnum>();
            modSources.Add(ModInfo.ModSourceEnum.Local);

            // Add service-based sources
            modSources.Add(AbstractServices.Instance.GetModSource());

            // Load all the mods!
            foreach (ModInfo.ModSourceEnum modSource in modSources)
            {
                // A service reporting Invalid contributes no load step, while the local source is
                // always processed first.
                if (modSource != ModInfo.ModSourceEnum.Invalid)
                {
                    if (PlayerSettingsManager.Instance.PlayerSettings.UseParallelModLoading)
                    {
                        yield return LoadModSourceParallel(modSource);
                    }
                    else
                    {
                        yield return LoadModSource(modSource);
                    }
                }
            }

            if (loadedBombComponents.Count > 0)
            {
                // Logs one line per registered module with the name from its ModSource component,
                // so every registered component is expected to carry one.
                string loadedStr = "Loaded modules:\n";
                foreach (KeyValuePair<string, BombComponent> bombComponent in loadedBombComponents)
                {
                    loadedStr += string.Format("Mod: {0} ModuleID: {1}\n", bombComponent.Value.GetComponent<ModSource>().ModName, bombComponent.Key);
                }
                logger.Debug(loadedStr);
            }

            UpdateLoadingStatus(new LoadingStatus { CurrentState = LoadingStatus.State.BuildingManual });
            BuildManual();
            // Clearing here means preview textures are re-read from disk the next time they are
            // requested after a pass.
            localPreviewImageCache.Clear();

            UpdateLoadingStatus(new LoadingStatus { CurrentState = LoadingStatus.State.LoadComplete });

            AbstractServices.Instance.OnAllModsLoadComplete();

            // A one-second pause after LoadComplete before the coroutine finishes.
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Loads the not-yet-loaded enabled mods of one source with at most three LoadMod coroutines
    /// running at once. Starts are taken from unstartedModPaths, and waits happen in start order.
    /// For example, with five mods A to E it starts A, B and C, waits on A, starts D, waits on B,
    /// starts E, then waits on C, D and E. The status shown is always the mod currently being
    /// waited on.
    /// </summary>
    protected IEnumerator LoadModSourceParallel(ModInfo.ModSourceEnum modSource)
    {
        logger.InfoFormat("Loading all mods from source (parallel): {0}", modSource);

        List<string> enabledModPaths = GetEnabledModPaths(modSource);
        int loadProgress = 1;
        // Total counts only mods that still need loading. For example, 10 enabled paths with 4
        // already loaded give 6.
        int loadTotal = enabledModPaths.Count - enabledModPaths.Intersect(loadedMods.Keys).Count();

        // Set paths that aren't yet loaded to be loaded in parallel
        // That is, set up a list of work that a finite number of pools can pull from
        Queue<string> unstartedModPaths = new Queue<string>(enabledModPaths.Where(path => !loadedMods.ContainsKey(path)));

        if (unstartedModPaths.Count == 0) // Do nothing if there is nothing to do
        {
            yield break;
        }

        // Set up variables to keep track of our progress
        Queue<Coroutine> activeCoroutines = new Queue<Coroutine>();
        Queue<string> startedModPaths = new Queue<string>();

        const int MAX_PARALLEL_MOD_LOADS = 3;

        while (true)
        {
            // If we still have unstarted mod paths and we have room, start loading the mod at the top of the queue
            if (unstartedModPaths.Count > 0 && activeCoroutines.Count < MAX_PARALLEL_MOD_LOADS)
            {
                string loadPath = unstartedModPaths.Dequeue();
                activeCoroutines.Enqueue(StartCoroutine(LoadMod(loadPath, modSource)));
                startedModPaths.Enqueue(loadPath);

                continue; // Try to start more mods
            }

            // startedModPaths and activeCoroutines are enqueued together, so dequeuing both in
            // step pairs each path with its own coroutine.
            string modPath = startedModPaths.Dequeue();
            UpdateLoadingStatus(new LoadingStatus
            {
                CurrentState = LoadingStatus.State.Loading,
                CurrentModType = modSource,
                CurrentItemNum = loadProgress,
                TotalItemNum = loadTotal,
                CurrentModName = GetModTitle(modPath),
                CurrentFileName = modPath,
            });

            yield return activeCoroutines.Dequeue();

            loadProgress++;

            // The loop ends only when no coroutine is left. Because starting happens first,
            // unstarted paths cannot remain at that point: with three slots, a wait only happens
            // when the unstarted queue is empty or all three slots are full.
            if (activeCoroutines.Count > 0) // There's more to do, so we're not done yet
            {
                continue;
            }

            break; // We're all done
        }
    }

    /// <summary>
    /// Sequential counterpart of LoadModSourceParallel. Each enabled, not-yet-loaded mod is loaded
    /// fully before the next one starts, and progress is reported before each load.
    /// </summary>
    protected IEnumerator LoadModSource(ModInfo.ModSourceEnum modSource)
    {
        logger.InfoFormat("Loading all mods from source: {0}", modSource);

        // Load all mods that are not disabled.
        List<string> modPathsToLoad = GetEnabledModPaths(modSource);

        int loadProgress = 1;
        int loadTotal = modPathsToLoad.Count - modPathsToLoad.Intersect(loadedMods.Keys).Count();
        foreach (string modPathToLoad in modPathsToLoad)
        {
            if (!loadedMods.ContainsKey(modPathToLoad))
            {
                UpdateLoadingStatus(new LoadingStatus
                {
                    CurrentState = LoadingStatus.State.Loading,
                    CurrentModType = modSource,
                    CurrentItemNum = loadProgress,
                    TotalItemNum = loadTotal,
                    CurrentModName = GetModTitle(modPathToLoad),
                    CurrentFileName = modPathToLoad,
                });

                yield return LoadMod(modPathToLoad, modSource);
                if (slowModLoading)
                {
                    yield return new WaitForSeconds(1);
                }
                loadProgress++;
            }
        }
    }

    /// <summary>
    /// Registers what a freshly loaded or re-enabled mod contributes. Each ModService prefab is
    /// instantiated under the manager and handed back to the mod. Solvable and needy modules go
    /// into loadedBombComponents by ModuleType. On a repeated ModuleType the first registration is
    /// kept and later ones are only logged.
    /// </summary>
    protected void AddModContent(Mod mod)
    {
        foreach (var service in mod.GetModObjects<ModService>())
        {
            GameObject servicegameObject = Instantiate(service).gameObject;
            servicegameObject.transform.parent = transform;
            mod.AddServiceObject(servicegameObject);
        }

        foreach (KMBombModule bombModule in mod.GetModObjects<KMBombModule>())
        {
            var id = bombModule.ModuleType;

            if (!loadedBombComponents.ContainsKey(id))
            {
                loadedBombComponents.Add(id, bombModule.GetComponent<BombComponent>());
            }
            else
            {
                logger.WarnFormat("Duplicate mod module with ID \"{0}\" found! Skipping.", id);
            }
        }

        foreach (KMNeedyModule needyModule in mod.GetModObjects<KMNeedyModule>())
        {
            var id = needyModule.ModuleType;

            if (!loadedBombComponents.ContainsKey(id))
            {
                loadedBombComponents.Add(id, needyModule.GetComponent<BombComponent>());
            }
            else
            {
                logger.WarnFormat("Duplicate mod needy module with ID \"{0}\" found! Skipping.", id);
            }
        }
    }

    /// <summary>
    /// Reverses AddModContent: the mod's service objects are removed, and the entries keyed by its
    /// module types are deleted from the registry.
    /// </summary>
    protected void RemoveModContent(Mod mod)
    {
        mod.RemoveServiceObjects();

        foreach (KMBombModule bombModule in mod.GetModObjects<KMBombModule>())
        {
            loadedBombComponents.Remove(bombModule.ModuleType);
        }

        foreach (KMNeedyModule needyModule in mod.GetModObjects<KMNeedyModule>())
        {
            loadedBombComponents.Remove(needyModule.ModuleType);
        }
    }

    /// <summary>
    /// Writes two PDFs under persistentDataPath/Manual. Manual.pdf is the built-in manual with mod
    /// pages spliced in: base pages 0 to 15, then all module manuals, then base pages 16 to 19,
    /// then needy manuals, then the remaining base pages, then appendices. ModsOnlyManual.pdf holds
    /// just the mod pages in the same order. Any exception is logged as a warning, and the saves
    /// that had not been reached are skipped.
    /// </summary>
    protected void BuildManual()
    {
        int INSERT_TRIO_PAGE_NUM = 16; //start of trio
        int INSERT_MANUALENTRY_PAGE_NUM = 20; //start of needy modules
        string basePath = Application.persistentDataPath + "/Manual";
        string manualPath = basePath + "/Manual.pdf";
        string modManualPath = basePath + "/ModsOnlyManual.pdf";
        if (!Directory.Exists(basePath))
            Directory.CreateDirectory(basePath);

        // The built-in manual is loaded from a Resources text asset as raw bytes and opened from
        // memory.
        Stream readStreamManual = new MemoryStream(Resources.Load<TextAsset>("PC/Manual/Bomb-Defusal-Manual_1").bytes);
        try
        {
            using (PdfDocument outputDocumentMods = new PdfDocument())
            using (PdfDocument outputDocumentModsOnly = new PdfDocument())
            {
                // Import mode is what allows its pages to be added into the output documents.
                using (PdfDocument readDocumentManual = PdfReader.Open(readStreamManual, PdfDocumentOpenMode.Import))
                {

                    for (int i = 0; i < INSERT_TRIO_PAGE_NUM; i++)
                    {
                        outputDocumentMods.AddPage(readDocumentManual.Pages[i]);
                    }

                    // Manual order follows the iteration order of loadedMods, and within a mod the
                    // order of its path list.
                    foreach (var modPath in GetAllModuleManuals())
                    {
                        using (PdfDocument readDocumentMod = PdfReader.Open(modPath, PdfDocumentOpenMode.Import))
                        {
                            for (int i = 0; i < readDocumentMod.PageCount; i++)
                            {
                                outputDocumentMods.AddPage(readDocumentMod.Pages[i]);
                                // Each imported page goes to both outputs.
                                outputDocumentModsOnly.AddPage(readDocumentMod.Pages[i]);
                            }
                        }
                    }

                    for (int i = INSERT_TRIO_PAGE_NUM; i < INSERT_MANUALENTRY_PAGE_NUM; i++)
                    {
                        outputDocumentMods.AddPage(readDocumentManual.Pages[i]);
                    }

                    foreach (var modPath in GetAllNeedyModuleManuals())
                    {
                        using (PdfDocument readDocumentMod = PdfReader.Open(modPath, PdfDocumentOpenMode.Import))
                        {
                            for (int i = 0; i < readDocumentMod.PageCount; i++)
                            {
                                outputDocumentMods.AddPage(readDocumentMod.Pages[i]);
                                outputDocumentModsOnly.AddPage(readDocumentMod.Pages[i]);
                            }
                        }
                    }

                    for (int i = INSERT_MANUALENTRY_PAGE_NUM; i < readDocumentManual.Pages.Count; i++)
                    {
                        outputDocumentMods.AddPage(readDocumentManual.Pages[i]);
                    }

                    foreach (var modPath in GetAllAppendixManuals())
                    {
                        using (PdfDocument readDocumentMod = PdfReader.Open(modPath, PdfDocumentOpenMode.Import))
                        {
                            for (int i = 0; i < readDocumentMod.PageCount; i++)
                            {
                                outputDocumentMods.AddPage(readDocumentMod.Pages[i]);
                                outputDocumentModsOnly.AddPage(readDocumentMod.Pages[i]);
                            }
                        }
                    }
                }

                // Saving overwrites the previous files; if Manual.pdf is open elsewhere the save
                // throws, and the catch below logs it.
                outputDocumentMods.Save(manualPath);
                outputDocumentModsOnly.Save(modManualPath);
            }
        }
        catch (Exception e)
        {
            logger.Warn("Could not write mod manual, it is likely currently open:\n " + e.Message);
        }
    }

    /// <summary>
    /// Flattens the module manual paths of every loaded mod. The two methods below do the same for
    /// needy-module and appendix manuals.
    /// </summary>
    protected List<string> GetAllModuleManuals()
    {
        List<string> manualPaths = new List<string>();
        foreach(Mod mod in loadedMods.Values)
        {
            manualPaths.AddRange(mod.ModuleManualPaths);
        }
        return manualPaths;
    }

    protected List<string> GetAllNeedyModuleManuals()
    {
        List<string> manualPaths = new List<string>();
        foreach (Mod mod in loadedMods.Values)
        {
            manualPaths.AddRange(mod.NeedyModuleManualPaths);
        }
        return manualPaths;
    }

    protected List<string> GetAllAppendixManuals()
    {
        List<string> manualPaths = new List<string>();
        foreach (Mod mod in loadedMods.Values)
        {
            manualPaths.AddRange(mod.AppendixManualPaths);
        }
        return manualPaths;
    }

    protected List<string> GetModPathsFromService()
    {
        return AbstractServices.Instance.GetModFolders();
    }

    /// <summary>
    /// Each immediate subfolder of MOD_PATH counts as one mod path; loose files in the folder are
    /// ignored.
    /// </summary>
    protected List<string> GetModPathsFromFolder()
    {
        if (Directory.Exists(MOD_PATH))
            return new List<string>(Directory.GetDirectories(MOD_PATH));
        return new List<string>();
    }

    /// <summary>
    /// Lookup by ModuleType among currently registered mod modules only.
    /// </summary>
    public bool HasBombComponent(string moduleName)
    {
        return loadedBombComponents.ContainsKey(moduleName);
    }

    public List<BombComponent> GetSolvableBombModules()
    {
        List<BombComponent> modules = new List<BombComponent>();
        foreach (BombComponent bombComponent in loadedBombComponents.Values)
        {
            // Solvable modules are those whose GameObject has no KMNeedyModule component;
            // GetNeedyModules instead selects by the component's runtime type.
            if (bombComponent.GetComponent<KMNeedyModule>() == null)
            {
                modules.Add(bombComponent);
            }
        }

        return modules;
    }

    public List<NeedyComponent> GetNeedyModules()
    {
        List<NeedyComponent> modules = new List<NeedyComponent>();
        foreach (BombComponent bombComponent in loadedBombComponents.Values)
        {
            NeedyComponent needyModule = bombComponent as NeedyComponent;
            if (needyModule != null)
            {
                modules.Add(needyModule);
            }
        }

        return modules;
    }

    public List<Bomb> GetBombs()
    {
        List<Bomb> bombs = new List<Bomb>();
        // On the first call for a prefab, GetComponent(GameObject, Type) attaches a ModBomb to it;
        // later calls reuse that same component.
        foreach (KMBomb modPrefab in GetAllModObjects<KMBomb>())
        {
            Bomb bombPrefab = GetComponent(modPrefab.gameObject, typeof(ModBomb)) as ModBomb;
            bombs.Add(bombPrefab);
        }
        return bombs;
    }

    public List<Widget> GetWidgets()
    {
        List<Widget> widgets = new List<Widget>();
        foreach (var modPrefab in GetAllModObjects<KMWidget>())
        {
            Widget widgetPrefab = GetComponent(modPrefab.gameObject, typeof(ModWidget)) as ModWidget;
            widgets.Add(widgetPrefab);
        }

        return widgets;
    }

    public List<GameplayRoom> GetGameplayRooms()
    {
        List<GameplayRoom> gameplayRooms = new List<GameplayRoom>();
        foreach (ModGameplayRoom modRoom in GetAllModObjects<ModGameplayRoom>())
        {
            // The mod room's settings are copied from its proxy on every call before the room is
            // returned.
            modRoom.CopySettingsFromProxy();
            gameplayRooms.Add(modRoom);
        }

        return gameplayRooms;
    }

    public List<SetupRoom> GetSetupRooms()
    {
        List<SetupRoom> setupRooms = new List<SetupRoom>();
        foreach (ModSetupRoom modRoom in GetAllModObjects<ModSetupRoom>())
        {
            modRoom.CopySettingsFromProxy();
            setupRooms.Add(modRoom);
        }

        return setupRooms;
    }

    public List<ModHoldable> GetSetupRoomHoldables()
    {
        List<ModHoldable> holdables = new List<ModHoldable>();
        foreach (ModHoldable holdable in GetAllModObjects<ModHoldable>())
        {
            // Holdables marked Both appear in this list and in GetGameplayRoomHoldables.
            if (holdable.GetComponent<KMHoldable>().HoldableAvailability == KMHoldable.HoldableAvailabilityEnum.Both ||
                holdable.GetComponent<KMHoldable>().HoldableAvailability == KMHoldable.HoldableAvailabilityEnum.Setup)
            {
                holdables.Add(holdable);
            }
        }

        return holdables;
    }

    public List<ModHoldable> GetGameplayRoomHoldables()
    {
        List<ModHoldable> holdables = new List<ModHoldable>();
        foreach (ModHoldable holdable in GetAllModObjects<ModHoldable>())
        {
            if (holdable.GetComponent<KMHoldable>().HoldableAvailability == KMHoldable.HoldableAvailabilityEnum.Both ||
                holdable.GetComponent<KMHoldable>().HoldableAvailability == KMHoldable.HoldableAvailabilityEnum.Gameplay)
            {
                holdables.Add(holdable);
            }
        }

        return holdables;
    }

    /// <summary>
    /// Returns the existing component of type t, or adds one when absent, so repeated calls never
    /// stack duplicates.
    /// </summary>
    protected Component GetComponent(GameObject go, Type t)
    {
        return go.GetComponent(t) != null ? go.GetComponent(t) : go.AddComponent(t);
    }

    /// <summary>
    /// Gathers objects of type T from every loaded mod, in loadedMods iteration order; unloaded
    /// mods contribute nothing.
    /// </summary>
    protected List<T> GetAllModObjects<T>()
    {
        List<T> allModObjects = new List<T>();

        foreach (Mod mod in loadedMods.Values)
        {
            allModObjects.AddRange(mod.GetModObjects<T>());
        }

        return allModObjects;
    }

    /// <summary>
    /// Sums the anchors over all faces of each mod bomb and returns the largest sum minus one. For
    /// example, bombs with 6+6 and 4+4 anchors give max(11, 7) = 11. With no mod bombs it returns
    /// -1.
    /// </summary>
    public int GetMaximumModules()
    {
        int max = -1;
        foreach (ModBomb bomb in GetBombs())
        {
            int total = 0;
            foreach (KMBombFace face in bomb.GetComponent<KMBomb>().Faces)
            {
                total += face.Anchors.Count;
            }
            if (total - 1 > max)
            {
                max = total - 1;
            }
        }

        return max;
    }

    /// <summary>
    /// Same as GetMaximumModules but counts only the first face. A bomb without faces contributes 0
    /// - 1 = -1.
    /// </summary>
    public int GetMaximumModulesFrontFace()
    {
        int max = -1;
        foreach (ModBomb bomb in GetBombs())
        {
            int total = 0;
            if (bomb.GetComponent<KMBomb>().Faces.Count > 0)
            {
                total += bomb.GetComponent<KMBomb>().Faces[0].Anchors.Count;
            }

            if (total - 1 > max)
            {
                max = total - 1;
            }
        }

        return max;
    }

    /// <summary>
    /// Loads each asset bundle of the mod asynchronously and passes it to the mod. A bundle that
    /// fails to open is skipped. An exception from LoadBundle is logged, and the remaining bundles
    /// still load.
    /// </summary>
    protected IEnumerator LoadModAssetBundles(Mod mod)
    {
        foreach (string fileName in mod.GetAssetBundlePaths())
        {
            logger.DebugFormat("Loading bundle \"{0}\"", fileName);
            AssetBundleCreateRequest mainBundleRequest = AssetBundle.LoadFromFileAsync(fileName);
            yield return mainBundleRequest;
            AssetBundle mainBundle = mainBundleRequest.assetBundle;
            if (mainBundle != null)
            {
                try
                {
                    mod.LoadBundle(mainBundle);
                }
                catch (Exception e)
                {
                    logger.ErrorFormat("Load of mod \"{0}\" failed: \n{1}\n{2}", mod.ModID, e.Message, e.StackTrace);
                }
                // ... and releasing the bundle again.
                logger.DebugFormat("Unloading bundle \"{0}\"", fileName);
                // Unload(false) frees the bundle itself while leaving the assets already loaded
                // from it in place.
                mainBundle.Unload(false);
            }
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Only the first backup for an effect is kept, so when several mods override the same sound,
    /// the earliest recorded settings are what get restored.
    /// </summary>
    public void BackupSoundOverride(KMSoundOverride.SoundEffect soundEffect, SoundOverride soundOverride)
    {
        if (!soundOverrideBackups.ContainsKey(soundEffect))
        {
            soundOverrideBackups.Add(soundEffect, soundOverride);
        }
    }

    public SoundOverride GetSoundOverrideBackup(KMSoundOverride.SoundEffect soundEffect)
    {
        if (soundOverrideBackups.ContainsKey(soundEffect))
        {
            return soundOverrideBackups[soundEffect];
        }

        // With no backup, the default struct is returned: VoiceCount 0 and Clips null.
        return new SoundOverride();
    }

    /// <summary>
    /// Coroutine that activates one mod path. A previously unloaded mod is re-registered and
    /// reloaded without reading its bundles again. An unknown path is built with Mod.LoadMod and
    /// then has its bundles loaded before registration. An already loaded path is only logged.
    /// </summary>
    public IEnumerator LoadMod(string modPath, ModInfo.ModSourceEnum source)
    {
        // Unloaded mods have already loaded their config, it just needs to be enabled again
        if (unloadedMods.ContainsKey(modPath))
        {
            logger.InfoFormat("Re-enabling mod at path: \"{0}\"", modPath);
            Mod mod = unloadedMods[modPath];
            // Content is registered before Reload, and the mod moves from unloadedMods to
            // loadedMods, so the path sits in exactly one of the two dictionaries.
            AddModContent(mod);

            mod.Reload();

            loadedMods.Add(modPath, mod);
            unloadedMods.Remove(modPath);
        }
        // Otherwise, load a mod from scratch
        else if (!loadedMods.ContainsKey(modPath))
        {
            logger.InfoFormat("Loading mod at path: \"{0}\"", modPath);
            Mod mod = Mod.LoadMod(modPath, source);

            // We must load asset bundles after instantiating a mod
            yield return StartCoroutine(LoadModAssetBundles(mod));

            AddModContent(mod);
            loadedMods.Add(modPath, mod);
            logger.InfoFormat("Finished loading mod at path: \"{0}\"", modPath);
        }
        else
        {
            logger.WarnFormat("Tried to load mod path \"{0}\" but it is already loaded.", modPath);
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Coroutine that deactivates one loaded mod. Its content is unregistered and the mod is
    /// unloaded, then it is moved to unloadedMods so LoadMod can revive it later.
    /// </summary>
    public IEnumerator UnloadMod(string modPath)
    {
        if (loadedMods.ContainsKey(modPath))
        {
            logger.InfoFormat("Disabling mod at path: \"{0}\"", modPath);
            Mod mod = loadedMods[modPath];

            // Remove the prefabs
            RemoveModContent(mod);

            // Disable the mod
            mod.Unload();

            unloadedMods.Add(modPath, mod);
            loadedMods.Remove(modPath);

            // A mod whose folder no longer appears in the installed metadata is also dropped from
            // the disabled list, so a later reinstall at the same path starts out enabled.
            if (!InstalledModInfos.ContainsKey(modPath))
            {
                Debug.LogFormat("Disabled mod from path {0}, which is no longer considered installed. Clearing it from disabled list in case user re-subscribes.", modPath);
                RemoveModFromDisabledList(modPath);
            }

            yield return new WaitForSeconds(0.1f);

            logger.InfoFormat("Finished disabling mod at path: \"{0}\"", modPath);
        }
        else
        {
            logger.WarnFormat("Tried to disable mod path \"{0}\" but it isn't loaded.", modPath);
        }

        yield return new WaitForEndOfFrame();
    }

    public bool IsModEnabled(string modPath)
    {
        // A mod counts as enabled unless its path is on the disabled list, so unknown paths also
        // report true.
        return !GetDisabledModPaths().Contains(modPath);
    }

    /// <summary>
    /// Adds the path to the persisted disabled list and saves the settings at once. A path already
    /// present leaves the settings unchanged and unsaved.
    /// </summary>
    public void AddModToDisabledList(string modPath)
    {
        List<string> disabledModPaths = GetDisabledModPaths();
        // Don't allow duplicates
        if (!disabledModPaths.Contains(modPath))
        {
            logger.DebugFormat("Adding mod path \"{0}\" to disabled list.", modPath);
            disabledModPaths.Add(modPath);
            ModSettingsManager.Instance.ModSettings.DisabledModPaths = disabledModPaths.ToArray();
            ModSettingsManager.Instance.SaveModSettings();
        }
        else
        {
            logger.DebugFormat("Tried to add mod path \"{0}\" to disabled list, but it's already there.", modPath);
        }
    }

    /// <summary>
    /// List.Remove deletes only the first match, so the second Contains check detects a path that
    /// was stored more than once and throws in that case instead of saving.
    /// </summary>
    public void RemoveModFromDisabledList(string modPath)
    {
        List<string> disabledModPaths = GetDisabledModPaths();
        if (disabledModPaths.Contains(modPath))
        {
            logger.DebugFormat("Removing mod path \"{0}\" from disabled list.", modPath);
            disabledModPaths.Remove(modPath);

            if (disabledModPaths.Contains(modPath))
            {
                throw new Exception("How did this get here twice?? " + modPath);
            }

            ModSettingsManager.Instance.ModSettings.DisabledModPaths = disabledModPaths.ToArray();
            ModSettingsManager.Instance.SaveModSettings();
        }
        else
        {
            logger.DebugFormat("Tried to remove mod path \"{0}\" from disabled list, but it's not there.", modPath);
        }
    }

    /// <summary>
    /// Handles an unsubscribe notification for a workshop file ID. A loaded mod is put on the
    /// disabled list, so the next CheckAndLoadMods pass unloads it. A mod that is not loaded is
    /// taken off the list instead. Only the first matching installed entry is handled.
    /// </summary>
    public void HandleUnsubscribedSteamMod(ulong fileID)
    {
        // Find the mod in the installed mods list
        foreach (var kvp in InstalledModInfos)
        {
            // SteamInfo is read without a null check; GetModInfoFromPath fills it for workshop
            // mods whose folder name parses as a file ID.
            if (kvp.Value.ModSource == ModInfo.ModSourceEnum.SteamWorkshop && kvp.Value.SteamInfo.PublishedFileID == fileID)
            {
                if (loadedMods.ContainsKey(kvp.Key))
                {
                    Debug.LogFormat("Unsubscribed from {0}, which is currently loaded. Adding to disabled list so it will get unloaded.", fileID);
                    AddModToDisabledList(kvp.Key);
                }
                else
                {
                    Debug.LogFormat("Unsubscribed from {0}, which is NOT currently loaded. Clearing it from disabled list in case user re-subscribes.", fileID);
                    RemoveModFromDisabledList(kvp.Key);
                }

                break;
            }
        }
    }
}
