// The engine stand-in's frame loop and registries: what the engine's player does, driven by stubs/Player and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace EngineStandIn
{
    public static class Engine
    {
        private class SceneInfo
        {
            public string Name;
            public int BuildIndex;
            public bool Loaded;
        }

        /// <summary>Runs each frame before the scripts' Update (input devices, tweens).</summary>
        public static event Action BeforeUpdate;

        /// <summary>Runs each frame after Update and coroutines, before LateUpdate.</summary>
        public static event Action AfterUpdate;

        public static bool QuitRequested { get; set; }

        /// <summary>
        /// This is a fixed folder under the system temp path here, unlike Unity's
        /// persistentDataPath, which depends on the platform, company and product.
        /// </summary>
        public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "EngineStandIn", "PersistentData");

        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<GameObject> assets = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<Action> pendingLoads = new List<Action>();
        private static readonly Dictionary<int, SceneInfo> scenes = new Dictionary<int, SceneInfo>();
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly List<string> sceneOrder = new List<string>();
        private static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Stack<List<GameObject>> suspendedSets = new Stack<List<GameObject>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static int buildingPrefab;
        private static int nextSceneHandle = 2;
        private static Scene? buildingScene;

        internal static Scene ActiveScene;
        internal static readonly Scene DontDestroyScene = new Scene(1);

        static Engine()
        {
            scenes[1] = new SceneInfo { Name = "DontDestroyOnLoad", BuildIndex = -1, Loaded = true };
        }

        #region Registries (the player's scenes and prefabs)

        /// <summary>Registers a scene by name; the builder creates its GameObjects.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            if (!sceneBuilders.ContainsKey(name))
            {
                sceneOrder.Add(name);
            }
            sceneBuilders[name] = builder;
        }

        /// <summary>Registers a prefab under its Resources path; the builder runs once, when it is first loaded.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> builder)
        {
            prefabBuilders[path] = builder;
            prefabs.Remove(path);
        }

        /// <summary>Builds a prefab asset (inactive template, no lifecycle calls) outside the registry.</summary>
        public static GameObject BuildAsset(Func<GameObject> builder)
        {
            buildingPrefab++;
            try
            {
                return builder();
            }
            finally
            {
                buildingPrefab--;
            }
        }

        internal static GameObject GetPrefab(string path)
        {
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab))
            {
                return prefab;
            }
            Func<GameObject> builder;
            if (!prefabBuilders.TryGetValue(path, out builder))
            {
                return null;
            }
            prefab = BuildAsset(builder);
            prefabs[path] = prefab;
            return prefab;
        }

        #endregion

        #region Running

        /// <summary>Calls the [RuntimeInitializeOnLoadMethod] methods and loads the first scene.</summary>
        public static void Boot(string firstScene, params Assembly[] assemblies)
        {
            QuitRequested = false;
            // Only BeforeSceneLoad and AfterSceneLoad methods run here; Unity also runs methods
            // marked with its earlier load types, such as SubsystemRegistration and
            // AfterAssembliesLoaded, before these.
            CallInitializers(assemblies, RuntimeInitializeLoadType.BeforeSceneLoad);
            LoadSceneNow(firstScene, LoadSceneMode.Single, new AsyncOperation());
            CallInitializers(assemblies, RuntimeInitializeLoadType.AfterSceneLoad);
        }

        private static void CallInitializers(Assembly[] assemblies, RuntimeInitializeLoadType when)
        {
            foreach (Assembly assembly in assemblies)
            {
                foreach (Type type in assembly.GetTypes())
                {
                    foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        RuntimeInitializeOnLoadMethodAttribute a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (a != null && a.loadType == when && !m.ContainsGenericParameters)
                        {
                            Invoke(m, null, null);
                        }
                    }
                }
            }
        }

        /// <summary>Runs frames until the game quits or maxFrames have run; true when the game quit.</summary>
        public static bool Run(int maxFrames)
        {
            for (int i = 0; i < maxFrames && !QuitRequested; i++)
            {
                Step();
            }
            return QuitRequested;
        }

        /// <summary>Runs frames until the condition holds (checked after each frame); true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return true;
                }
                Step();
            }
            return condition();
        }

        /// <summary>One frame.</summary>
        public static void Step()
        {
            Time.Advance();
            ProcessSceneLoads();
            RunPendingStarts();
            // FixedUpdate runs exactly once per frame here, whatever the time step; Unity runs it
            // zero, one or several times per frame to keep pace with Time.fixedDeltaTime.
            CallAll("FixedUpdate");
            Raise(BeforeUpdate);
            RunPendingStarts();
            CallAll("Update");
            Invokes.Tick();
            Coroutines.Tick(false);
            Raise(AfterUpdate);
            CallAll("LateUpdate");
            Coroutines.Tick(true);
            FlushDestroys();
        }

        /// <summary>Destroys every object and forgets the loaded scenes, as a fresh start of the player (tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            gameObjects.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            destroyQueue.Clear();
            pendingLoads.Clear();
            pendingOps.Clear();
            prefabs.Clear();
            assets.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            foreach (int handle in new List<int>(scenes.Keys))
            {
                if (handle != 1)
                {
                    scenes.Remove(handle);
                }
            }
            ActiveScene = new Scene(0);
            Time.Reset();
            QuitRequested = false;
            SceneManager.ClearEvents();
            Application.ClearLogCallbacks();
        }

        private static void Raise(Action hook)
        {
            if (hook == null)
            {
                return;
            }
            foreach (Action a in hook.GetInvocationList())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        #endregion

        #region Objects and lifecycle

        internal static void Register(GameObject go)
        {
            if (buildingPrefab > 0)
            {
                go.isAsset = true;
                assets.Add(go);
                return;
            }
            go.sceneRef = buildingScene ?? ActiveScene;
            if (suspendedSets.Count > 0)
            {
                go.suspended = true;
                suspendedSets.Peek().Add(go);
            }
            gameObjects.Add(go);
        }

        internal static void RegisterComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && !c.gameObject.isAsset)
            {
                behaviours.Add(b);
            }
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Object> FindLive(Type type, bool includeInactiveAndAssets)
        {
            List<GameObject> all = new List<GameObject>(gameObjects);
            if (includeInactiveAndAssets)
            {
                all.AddRange(assets);
            }
            foreach (GameObject go in all)
            {
                if (go.destroyed || (!includeInactiveAndAssets && !go.activeInHierarchy))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static void BeginSuspend()
        {
            suspendedSets.Push(new List<GameObject>());
        }

        /// <summary>Ends a build (a scene or a clone): its objects come alive and the active roots wake up.</summary>
        internal static void EndSuspend()
        {
            List<GameObject> built = suspendedSets.Pop();
            foreach (GameObject go in built)
            {
                go.suspended = false;
            }
            foreach (GameObject go in built)
            {
                Transform parent = go.transform.parent;
                bool isBuildRoot = parent == null || !built.Contains(parent.gameObject);
                if (isBuildRoot && !go.destroyed && go.activeInHierarchy)
                {
                    ActivationChanged(go, true);
                }
            }
        }

        internal static void Awaken(Component c)
        {
            if (c.awoken || c.destroyed)
            {
                return;
            }
            c.awoken = true;
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null)
            {
                return;
            }
            CallMessage(b, "Awake", null);
            if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
            {
                CallMessage(b, "OnEnable", null);
                pendingStart.Add(b);
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (active)
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.awoken)
                    {
                        Awaken(c);
                    }
                    else if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && !c.destroyed)
                    {
                        CallMessage(c, "OnEnable", null);
                        pendingStart.Add((MonoBehaviour)c);
                    }
                }
            }
            else
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.awoken && b.enabled && !b.destroyed)
                    {
                        CallMessage(b, "OnDisable", null);
                        Coroutines.StopAll(b);
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActivationChanged(child.gameObject, active);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!(b is MonoBehaviour))
            {
                return;
            }
            if (enabled)
            {
                CallMessage(b, "OnEnable", null);
                pendingStart.Add((MonoBehaviour)b);
            }
            else
            {
                CallMessage(b, "OnDisable", null);
            }
        }

        private static void RunPendingStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour b in batch)
                {
                    if (b.started || b.destroyed || !b.isActiveAndEnabled)
                    {
                        continue;
                    }
                    b.started = true;
                    object result = CallMessage(b, "Start", null);
                    if (result is System.Collections.IEnumerator && !b.destroyed && b.gameObject.activeInHierarchy)
                    {
                        b.StartCoroutine((System.Collections.IEnumerator)result);
                    }
                }
            }
        }

        private static void CallAll(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    CallMessage(b, message, null);
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void FlushDestroys()
        {
            List<KeyValuePair<Object, float>> due = destroyQueue.FindAll(entry => entry.Value <= Time.time);
            destroyQueue.RemoveAll(entry => entry.Value <= Time.time);
            foreach (KeyValuePair<Object, float> entry in due)
            {
                DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    ActivationChanged(go, false);
                }
                Transform parent = go.transform.parent;
                if (parent != null)
                {
                    parent.children.Remove(go.transform);
                }
                DestroyTree(go);
                return;
            }
            Component c = obj as Component;
            // Destroying a Transform is silently ignored here; Unity refuses it too, but logs an
            // error.
            if (c is Transform)
            {
                return;
            }
            if (c != null)
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.awoken && b.enabled && b.gameObject.activeInHierarchy)
                {
                    CallMessage(b, "OnDisable", null);
                }
                // Nothing here stops the removal; Unity refuses to destroy a component that
                // another component on the same GameObject requires through RequireComponent.
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
                return;
            }
            // Any other Object, such as a ScriptableObject, is only flagged here; Unity also calls
            // a ScriptableObject's OnDisable and OnDestroy when it is destroyed.
            obj.destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            (go.isAsset ? assets : gameObjects).Remove(go);
            go.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                if (b.awoken)
                {
                    CallMessage(b, "OnDestroy", null);
                }
                Coroutines.StopAll(b);
                Invokes.Cancel(b, null);
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        #endregion

        #region Messages

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "::" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message method (Awake, Update, ...) if the object has one; an exception is logged, as the engine does.</summary>
        internal static object CallMessage(Object target, string name, object value)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null)
            {
                return null;
            }
            return Invoke(m, target, m.GetParameters().Length == 0 ? null : new object[] { value });
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        #endregion

        #region Scenes

        internal static List<Scene> LoadedScenes()
        {
            List<Scene> result = new List<Scene>();
            foreach (KeyValuePair<int, SceneInfo> s in scenes)
            {
                if (s.Key != 1 && s.Value.Loaded)
                {
                    result.Add(new Scene(s.Key));
                }
            }
            return result;
        }

        internal static string SceneName(int handle)
        {
            SceneInfo info;
            return scenes.TryGetValue(handle, out info) ? info.Name : null;
        }

        internal static bool SceneLoaded(int handle)
        {
            SceneInfo info;
            return scenes.TryGetValue(handle, out info) && info.Loaded;
        }

        internal static int SceneBuildIndex(int handle)
        {
            SceneInfo info;
            return scenes.TryGetValue(handle, out info) ? info.BuildIndex : -1;
        }

        internal static void QueueSceneLoad(string name, LoadSceneMode mode, AsyncOperation op)
        {
            op.progress = 0f;
            pendingLoads.Add(() => LoadSceneNow(name, mode, op));
            pendingOps.Add(op);
        }

        private static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();

        private static void ProcessSceneLoads()
        {
            for (int i = 0; i < pendingLoads.Count; i++)
            {
                AsyncOperation op = pendingOps[i];
                if (!op.allowSceneActivation)
                {
                    op.progress = 0.9f;
                    // A load waits for its activation, and holds back the loads queued after it.
                    return;
                }
                Action load = pendingLoads[i];
                pendingLoads.RemoveAt(i);
                pendingOps.RemoveAt(i);
                i--;
                load();
            }
        }

        private static void LoadSceneNow(string name, LoadSceneMode mode, AsyncOperation op)
        {
            Action builder;
            if (!sceneBuilders.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                op.Complete();
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (Scene s in LoadedScenes())
                {
                    UnloadScene(s);
                }
                Time.levelLoadTime = Time.time;
            }
            Scene scene = new Scene(nextSceneHandle++);
            scenes[scene.handle] = new SceneInfo { Name = name, BuildIndex = sceneOrder.IndexOf(name), Loaded = true };
            if (mode == LoadSceneMode.Single || !ActiveScene.IsValid())
            {
                // No event is raised here when the active scene changes; Unity raises
                // SceneManager.activeSceneChanged.
                ActiveScene = scene;
            }
            Scene? outer = buildingScene;
            buildingScene = scene;
            BeginSuspend();
            try
            {
                builder();
            }
            finally
            {
                buildingScene = outer;
                EndSuspend();
            }
            SceneManager.RaiseSceneLoaded(scene, mode);
            op.Complete();
        }

        internal static void UnloadScene(Scene scene)
        {
            SceneInfo info;
            if (!scenes.TryGetValue(scene.handle, out info) || !info.Loaded || scene.handle == 1)
            {
                return;
            }
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                DestroyNow(root);
            }
            info.Loaded = false;
            if (ActiveScene == scene)
            {
                List<Scene> rest = LoadedScenes();
                ActiveScene = rest.Count > 0 ? rest[0] : new Scene(0);
            }
            SceneManager.RaiseSceneUnloaded(scene);
        }

        #endregion
    }
}
