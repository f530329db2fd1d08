// Stand-in for the engine's scenes: a scene is a name; loading one destroys what is not
// DontDestroyOnLoad. A program or a test may register what a scene holds with SceneManager.RegisterSceneContent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal Action onActivate;

        public bool isDone { get { return done; } }
        /// <summary>
        /// Jumps from 0 to 1 here, or reads 0.9 while activation is held back; Unity's progress
        /// rises as loading proceeds.
        /// </summary>
        public float progress { get { return done ? 1f : (allowSceneActivation ? 0f : 0.9f); } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            done = true;
            completed?.Invoke(this);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name { get { return sceneName; } }
        /// <summary>
        /// Built from the name here; Unity returns the path of the scene asset.
        /// </summary>
        public string path { get { return sceneName == null ? "" : "Assets/Scenes/" + sceneName + ".unity"; } }
        public int buildIndex { get { return SceneManager.buildScenes.IndexOf(sceneName); } }
        public bool isLoaded { get { return sceneName != null && (SceneManager.loaded.Contains(sceneName) || sceneName == "DontDestroyOnLoad"); } }
        public int handle { get { return sceneName == null ? 0 : sceneName.GetHashCode(); } }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public bool isDirty { get { return false; } }

        public bool IsValid()
        {
            return sceneName != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            string n = sceneName;
            return Engine.SceneObjects().Where(g => g.transform.parent == null && g.scene.name == n).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.sceneName == b.sceneName; }
        public static bool operator !=(Scene a, Scene b) { return a.sceneName != b.sceneName; }
        public override bool Equals(object other) { return other is Scene && (Scene)other == this; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        internal const string BootScene = "Boot";
        internal static string activeSceneName = BootScene;
        internal static readonly List<string> loaded = new List<string> { BootScene };
        internal static readonly List<string> buildScenes = new List<string> { BootScene };
        private static readonly Dictionary<string, Action> contents = new Dictionary<string, Action>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount { get { return loaded.Count; } }
        public static int sceneCountInBuildSettings { get { return buildScenes.Count; } }

        /// <summary>Stand-in only: names the scenes of the build in order, and what builds each scene's objects.</summary>
        public static void RegisterSceneContent(string name, Action build)
        {
            if (!buildScenes.Contains(name))
            {
                buildScenes.Add(name);
            }
            contents[name] = build;
        }

        public static Scene GetActiveScene() { return new Scene(activeSceneName); }
        public static Scene GetSceneAt(int index) { return new Scene(loaded[index]); }
        public static Scene GetSceneByName(string name) { return loaded.Contains(name) ? new Scene(name) : default(Scene); }
        public static Scene GetSceneByBuildIndex(int index) { return index >= 0 && index < buildScenes.Count && loaded.Contains(buildScenes[index]) ? new Scene(buildScenes[index]) : default(Scene); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return false;
            }
            Scene old = GetActiveScene();
            activeSceneName = scene.name;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(buildScenes[sceneBuildIndex], LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(buildScenes[sceneBuildIndex], mode); }

        /// <summary>
        /// Loads at once, running the registered content before returning; Unity's LoadScene
        /// finishes on the next frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // An unknown name is added to the build list here, where Unity logs an error and loads
            // nothing for a scene not in the build settings.
            if (!buildScenes.Contains(sceneName))
            {
                buildScenes.Add(sceneName);
            }
            Scene old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (string s in loaded.ToArray())
                {
                    Engine.UnloadScene(s);
                    loaded.Remove(s);
                    sceneUnloaded?.Invoke(new Scene(s));
                }
                Engine.UnloadAllButPersistent();
                activeSceneName = sceneName;
                Time.levelLoadTime = Time.time;
            }
            if (!loaded.Contains(sceneName))
            {
                loaded.Add(sceneName);
            }
            string previous = activeSceneName;
            activeSceneName = sceneName;
            Action build;
            if (contents.TryGetValue(sceneName, out build))
            {
                build();
            }
            activeSceneName = mode == LoadSceneMode.Single ? sceneName : previous;
            sceneLoaded?.Invoke(new Scene(sceneName), mode);
            if (mode == LoadSceneMode.Single)
            {
                activeSceneChanged?.Invoke(old, new Scene(sceneName));
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(buildScenes[sceneBuildIndex], LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(buildScenes[sceneBuildIndex], mode); }

        /// <summary>The scene loads at the start of a later frame, once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            Action check = null;
            check = () =>
            {
                if (op.allowSceneActivation)
                {
                    Engine.FrameStarted -= check;
                    LoadScene(sceneName, mode);
                    op.Complete();
                }
            };
            Engine.FrameStarted += check;
            return op;
        }

        /// <summary>
        /// Unloads at once and completes; Unity does so over later frames and will not unload the
        /// last loaded scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            if (loaded.Remove(sceneName))
            {
                Engine.UnloadScene(sceneName);
                sceneUnloaded?.Invoke(new Scene(sceneName));
            }
            op.Complete();
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            return UnloadSceneAsync(scene.name);
        }

        internal static void Reset()
        {
            activeSceneName = BootScene;
            loaded.Clear();
            loaded.Add(BootScene);
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
            contents.Clear();
            buildScenes.Clear();
            buildScenes.Add(BootScene);
        }
    }
}
