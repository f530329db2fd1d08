// Stand-in for the engine's PlayerPrefs: kept in a JSON file in persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error)
        {
        }
    }

    public class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, object> store
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(file))
                    {
                        foreach (KeyValuePair<string, JToken> p in JObject.Parse(File.ReadAllText(file)))
                        {
                            JToken v = p.Value;
                            values[p.Key] = v.Type == JTokenType.Integer ? (object)v.Value<int>() : v.Type == JTokenType.Float ? (object)v.Value<float>() : v.Value<string>();
                        }
                    }
                }
                return values;
            }
        }

        internal static void Reload()
        {
            values = null;
        }

        private static T get<T>(string key, T defaultValue)
        {
            object v;
            return store.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        /// <summary>
        /// Writes the whole file on every change here; Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        private static void set(string key, object value)
        {
            store[key] = value;
            Save();
        }

        public static int GetInt(string key) { return get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return get(key, defaultValue); }
        public static float GetFloat(string key) { return get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return get(key, defaultValue); }
        public static string GetString(string key) { return get(key, ""); }
        public static string GetString(string key, string defaultValue) { return get(key, defaultValue); }
        public static void SetInt(string key, int value) { set(key, value); }
        public static void SetFloat(string key, float value) { set(key, value); }
        public static void SetString(string key, string value) { set(key, value); }
        public static bool HasKey(string key) { return store.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            store.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            store.Clear();
            Save();
        }

        public static void Save()
        {
            if (values != null)
            {
                File.WriteAllText(file, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
        }
    }
}
