using System;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using ZalveTec.Systems;

namespace Start
{
    /// <summary>
    /// Builds what the boot scene holds: one GameObject with SystemManager and every CBSystem, each
    /// with the serialized fields that BootScene.json gives it and its system fields pointing at the
    /// systems beside it, then activates it as a scene load does.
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
            foreach (Component component in systems.GetComponents<Component>())
            {
                wire(component, systems);
            }
            systems.SetActive(true);
            return systems;
        }

        private static void wire(Component component, GameObject systems)
        {
            for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                    if (serialized && typeof(Component).IsAssignableFrom(field.FieldType) && (UnityEngine.Object)field.GetValue(component) == null)
                    {
                        field.SetValue(component, systems.GetComponent(field.FieldType));
                    }
                }
            }
        }
    }
}
