using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test gets a fresh player: no objects, a new clock and its own data folder.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath;

        protected GameTest()
        {
            Engine.Reset();
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Engine.SetDataPath(DataPath);
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>The boot object as the start builds it.</summary>
        protected static GameObject BootSystems()
        {
            return Start.Boot.Build();
        }

        /// <summary>Enters the street screen, as a game does before it saves: a save's metadata names the current screen.</summary>
        protected static void EnterScreen()
        {
            ZalveTec.Systems.SystemManager.GetSystem<ZalveTec.Larry.ScreenSystem>().LoadScreen(new ZalveTec.Databases.CBDatabaseRef("screen-street"));
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Street", 100));
        }

        /// <summary>A serialized field's value, as the scene's or asset's data holds it.</summary>
        protected static object Get(object target, string field)
        {
            return fieldOf(target, field).GetValue(target);
        }

        /// <summary>Sets a serialized field (a reference to a scene object, say), as the scene's or asset's data would.</summary>
        protected static void Set(object target, string field, object value)
        {
            fieldOf(target, field).SetValue(target, value);
        }

        private static System.Reflection.FieldInfo fieldOf(object target, string field)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                System.Reflection.FieldInfo found = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (found != null)
                {
                    return found;
                }
            }
            throw new ArgumentException(field);
        }

        /// <summary>An asset of the game's own type with the serialized fields the JSON gives it, as a data file would load it.</summary>
        protected static T Asset<T>(string json) where T : ScriptableObject
        {
            T asset = ScriptableObject.CreateInstance<T>();
            JsonUtility.FromJsonOverwrite(json.Replace('\'', '"'), asset);
            return asset;
        }

        /// <summary>A scene object with a component whose serialized fields the JSON gives, activated as a scene load does.</summary>
        protected static T SceneObject<T>(string name, string json = "{}", GameObject parent = null) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            T component = go.AddComponent<T>();
            JsonUtility.FromJsonOverwrite(json.Replace('\'', '"'), component);
            go.SetActive(true);
            return component;
        }

        /// <summary>A CBAction scene object running the given statements (JSON array, ' for "), with its exposed references bound.</summary>
        protected static ZalveTec.Actions.CBAction Action(string statements, params (string name, UnityEngine.Object value)[] bindings)
        {
            GameObject go = new GameObject("Action");
            go.SetActive(false);
            ZalveTec.Actions.CBAction action = go.AddComponent<ZalveTec.Actions.CBAction>();
            JsonUtility.FromJsonOverwrite(("{'actionStatements': {'statements': " + statements + "}}").Replace('\'', '"'), action);
            foreach (var binding in bindings)
            {
                action.SetReferenceValue(binding.name, binding.value);
            }
            go.SetActive(true);
            return action;
        }
    }
}
