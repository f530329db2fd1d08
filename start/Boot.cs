using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using ZalveTec.Systems;

namespace Start
{
    /// <summary>
    /// Builds what the boot scene holds: one GameObject with SystemManager and every CBSystem, each
    /// with the serialized fields that BootScene.json gives it, then activates it as a scene load does.
    /// </summary>
    public static class Boot
    {
        public static GameObject Build()
        {
            JObject scene = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "BootScene.json")));
            GameObject systems = new GameObject((string)scene["name"]);
            systems.SetActive(false);
            systems.AddComponent<SystemManager>();
            foreach (JObject entry in (JArray)scene["components"])
            {
                Type type = typeof(SystemManager).Assembly.GetType((string)entry["$type"], true);
                Component component = systems.GetComponent(type) ?? systems.AddComponent(type);
                JsonUtility.FromJsonOverwrite(entry.ToString(), component);
            }
            systems.SetActive(true);
            return systems;
        }
    }
}
