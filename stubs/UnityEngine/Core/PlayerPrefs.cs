// Stand-in for UnityEngine.PlayerPrefs (engine core): key/value preferences kept in a file in the persistent data folder.
using System.Collections.Generic;
using System.IO;
using EngineStandIn;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Engine.PersistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // Every set writes the whole file at once; Unity keeps changes in memory until Save is
            // called or the application quits.
            Save();
        }

        private static T Get<T>(string key, T defaultValue)
        {
            object v;
            if (!Values.TryGetValue(key, out v) || v == null)
            {
                return defaultValue;
            }
            try
            {
                // ChangeType converts across types, so GetInt on a key stored with SetFloat gives
                // the number rounded; Unity returns the default value when the stored type
                // differs.
                return (T)System.Convert.ChangeType(v, typeof(T));
            }
            catch (System.Exception)
            {
                return defaultValue;
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.PersistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }
}
