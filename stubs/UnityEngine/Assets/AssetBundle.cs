// Stand-in for UnityEngine.AssetBundle (engine asset packages): the engine's bundle format cannot be read here, so a mod's bundle is a plain JSON file naming its objects (README, "Mods").
using System;
using System.Collections.Generic;
using System.IO;
using EngineStandIn;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly List<Object> assets = new List<Object>();

        private AssetBundle()
        {
        }

        /// <summary>
        /// Reads the bundle file at once. A missing or unreadable file gives no bundle (null), with an error logged,
        /// as the engine does for a damaged bundle.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundle bundle = null;
            if (File.Exists(path))
            {
                try
                {
                    bundle = new AssetBundle();
                    bundle.name = Path.GetFileName(path);
                    bundle.assets.AddRange(BundleFile.Read(File.ReadAllText(path)));
                }
                catch (Exception e)
                {
                    Debug.LogError("Failed to read data for the AssetBundle '" + Path.GetFileName(path) + "': " + e.Message);
                    bundle = null;
                }
            }
            return new AssetBundleCreateRequest(bundle);
        }

        /// <summary>The platforms' scene bundles: their scenes are the player's own, so the bundle holds no objects.</summary>
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            return new AssetBundleCreateRequest(binary != null ? new AssetBundle() : null);
        }

        /// <summary>The bundle's objects of type T: root GameObjects, ScriptableObjects, AudioClips.</summary>
        public T[] LoadAllAssets<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object asset in assets)
            {
                T t = asset as T;
                if (t != null)
                {
                    result.Add(t);
                }
            }
            return result.ToArray();
        }

        /// <summary>The bundle forgets its objects; those already loaded stay usable (the game passes false).</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            assets.Clear();
        }
    }
}
