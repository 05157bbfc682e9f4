// Stand-in for UnityEngine.Resources (engine core): prefabs the player registered, files under Resources/ (text, JSON-filled ScriptableObjects, images as blank textures), and materials (blank, as all art here).
using System;
using System.Collections.Generic;
using System.IO;
using EngineStandIn;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject prefab = Engine.GetPrefab(path);
            if (prefab != null)
            {
                if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
                {
                    return prefab;
                }
                return typeof(Component).IsAssignableFrom(systemTypeInstance) ? prefab.GetComponent(systemTypeInstance) : null;
            }
            // Any path gives a new blank material here, even one with no asset behind it, where
            // Unity returns null.
            if (systemTypeInstance == typeof(Material))
            {
                Material material = new Material(Shader.Find("Standard"));
                material.name = Path.GetFileName(path);
                return material;
            }
            string file = FindFile(path);
            if (file == null)
            {
                return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(systemTypeInstance);
                JsonConvert.PopulateObject(File.ReadAllText(file), so);
                so.name = Path.GetFileName(path);
                return so;
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) && (file.EndsWith(".png") || file.EndsWith(".jpg")))
            {
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(File.ReadAllBytes(file));
                texture.name = Path.GetFileName(path);
                return texture;
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                asset.name = Path.GetFileName(path);
                return asset;
            }
            return null;
        }

        private static string FindFile(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string stem = Path.GetFileName(path);
            foreach (string f in Directory.GetFiles(dir))
            {
                if (Path.GetFileNameWithoutExtension(f) == stem)
                {
                    return f;
                }
            }
            return null;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return new List<Object>(Engine.FindLive(type, true)).ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in Engine.FindLive(typeof(T), true))
            {
                result.Add((T)o);
            }
            return result.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded in this stub; the operation is complete when returned, while
            // Unity frees unreferenced assets over time.
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
