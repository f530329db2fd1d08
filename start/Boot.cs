using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using ZalveTec.AI;
using ZalveTec.Larry;
using ZalveTec.Systems;

namespace Start
{
    /// <summary>
    /// Builds what the boot scene holds: one GameObject with SystemManager and every CBSystem, each
    /// with the serialized fields that BootScene.json gives it and its system fields pointing at the
    /// systems beside it, then activates it as a scene load does. "layers" names the project's user layers.
    /// The prefabs that the systems instantiate are built beside it, and a null inspector field (not
    /// [ReadOnly] run-time data) of a type no system has points at the prefab of that type.
    /// </summary>
    public static class Boot
    {
        public static GameObject Build()
        {
            JObject scene = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "BootScene.json")));
            foreach (JProperty layer in ((JObject)scene["layers"] ?? new JObject()).Properties())
            {
                Engine.SetLayerName(int.Parse(layer.Name), (string)layer.Value);
            }
            GameObject[] prefabs =
            {
                prefab("Character", typeof(CharacterComponent), typeof(NavigationAgent), typeof(ZalveTec.Larry.CharacterController), typeof(CharacterAnimationController)),
                prefab("Audio Source", typeof(AudioSource)),
            };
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
                wire(component, systems, prefabs);
            }
            systems.SetActive(true);
            return systems;
        }

        private static GameObject prefab(string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            foreach (Type type in components)
            {
                go.AddComponent(type);
            }
            foreach (Component component in go.GetComponents<Component>())
            {
                wire(component, go);
            }
            Engine.MakePrefab(go).SetActive(true);
            return go;
        }

        private static void wire(Component component, GameObject systems, params GameObject[] prefabs)
        {
            for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                    if (serialized && typeof(Component).IsAssignableFrom(field.FieldType) && (UnityEngine.Object)field.GetValue(component) == null)
                    {
                        Component target = systems.GetComponent(field.FieldType);
                        if (target == null && !field.IsDefined(typeof(ReadOnlyAttribute), false))
                        {
                            target = prefabs.Select(p => p.GetComponent(field.FieldType)).FirstOrDefault(c => c != null);
                        }
                        field.SetValue(component, target);
                    }
                }
            }
        }
    }
}
