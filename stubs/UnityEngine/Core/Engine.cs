// Stand-in for the engine's player loop: the object registry, the component life cycle and the
// frame runner (Start, Update, invokes, coroutines, LateUpdate, end of frame, destruction, time).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public float repeat;
        }

        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<Behaviour> behaviours = new List<Behaviour>();
        private static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static int constructing;
        internal static bool quitRequested;

        /// <summary>Seconds that one frame advances the clock.</summary>
        public static float FrameTime = 1f / 60f;

        /// <summary>Raised once a frame after the input has been read and before Start and Update.</summary>
        public static event Action FrameStarted;

        public static bool QuitRequested { get { return quitRequested; } }

        #region registry
        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return gameObjects.Where(g => !g.destroyed && !g.isAsset).ToList();
        }

        internal static int RootIndex(GameObject go)
        {
            return SceneObjects().Where(g => g.transform.parent == null).ToList().IndexOf(go);
        }

        /// <summary>Marks a GameObject as an asset (a prefab): it is in no scene and gets no messages, but can be instantiated.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            bool was = go.activeInHierarchy;
            if (was)
            {
                DeactivateHierarchy(go);
            }
            go.isAsset = true;
            return go;
        }
        #endregion

        #region life cycle
        internal static void ActivateHierarchy(GameObject go)
        {
            // Children that Awake or OnEnable instantiate under this object wake on their own.
            Transform[] children = go.transform.children.ToArray();
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                Activate(c);
            }
            foreach (Transform child in children)
            {
                if (child.gameObject.activeSelf && go.activeInHierarchy)
                {
                    ActivateHierarchy(child.gameObject);
                }
            }
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            Behaviour b = c as Behaviour;
            if (!c.awoken)
            {
                c.awoken = true;
                if (b != null)
                {
                    behaviours.Add(b);
                }
                Messages.Send(c, "Awake");
            }
            if (b != null && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                Enable(b);
            }
        }

        internal static void Enable(Behaviour b)
        {
            Messages.Send(b, "OnEnable");
            if (!started.Contains(b) && !pendingStart.Contains(b))
            {
                pendingStart.Add(b);
            }
        }

        private static readonly HashSet<Behaviour> started = new HashSet<Behaviour>();

        internal static void DeactivateHierarchy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.awoken && b.enabled && !b.destroyed)
                {
                    Messages.Send(b, "OnDisable");
                }
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null)
                {
                    Coroutines.Stop(m, r => true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    DeactivateHierarchy(child.gameObject);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float time)
        {
            if (!pendingDestroy.Any(p => ReferenceEquals(p.Key, obj)))
            {
                pendingDestroy.Add(new KeyValuePair<Object, float>(obj, time));
            }
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                DeactivateHierarchy(go);
            }
            destroyTree(go);
            if (go.transform.parentValue != null)
            {
                go.transform.parentValue.children.Remove(go.transform);
            }
        }

        private static void destroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                destroyTree(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken && c is MonoBehaviour)
                {
                    Messages.Send(c, "OnDestroy");
                }
            }
            foreach (Component c in go.components.ToArray())
            {
                forget(c);
            }
            go.destroyed = true;
            gameObjects.Remove(go);
        }

        private static void forget(Component c)
        {
            c.destroyed = true;
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                behaviours.Remove(b);
                pendingStart.Remove(b);
                started.Remove(b);
            }
            MonoBehaviour m = c as MonoBehaviour;
            if (m != null)
            {
                Coroutines.Stop(m, r => true);
                invokes.RemoveAll(i => i.target == (object)m);
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
                return;
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.awoken && b.enabled && b.gameObject.activeInHierarchy)
            {
                Messages.Send(b, "OnDisable");
            }
            if (c.awoken && c is MonoBehaviour)
            {
                Messages.Send(c, "OnDestroy");
            }
            forget(c);
            c.gameObject.components.Remove(c);
        }
        #endregion

        #region frames
        /// <summary>Runs one frame: time, input, Start, Update, invokes, coroutines, LateUpdate, end of frame, destruction.</summary>
        public static void RunFrame()
        {
            // Every frame moves the clock by exactly FrameTime, unlike Unity, where the step
            // follows the real length of each frame.
            Time.Advance(FrameTime);
            Input.BeginFrame();
            FrameStarted?.Invoke();
            runStarts();
            // FixedUpdate is sent exactly once per frame, unlike Unity, which runs it on its own
            // fixed timestep and so can call it zero, one or several times in a frame.
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.isActiveAndEnabled && started.Contains(b))
                {
                    Messages.Send(b, "FixedUpdate");
                }
            }
            runStarts();
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.isActiveAndEnabled && started.Contains(b))
                {
                    Messages.Send(b, "Update");
                }
            }
            runInvokes();
            Coroutines.Resume(Coroutines.Phase.Update);
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.isActiveAndEnabled && started.Contains(b))
                {
                    Messages.Send(b, "LateUpdate");
                }
            }
            // OnGUI is sent once per frame here, unlike Unity, which calls it once for each GUI
            // event and so usually several times a frame.
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.isActiveAndEnabled && started.Contains(b))
                {
                    Messages.Send(b, "OnGUI");
                }
            }
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            runDestroys();
        }

        /// <summary>Runs the given number of frames.</summary>
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !quitRequested; i++)
            {
                RunFrame();
            }
        }

        /// <summary>Runs frames until the given game time has passed.</summary>
        public static void RunFor(float seconds)
        {
            float end = Time.time + seconds - FrameTime * 0.5f;
            while (Time.time < end && !quitRequested)
            {
                RunFrame();
            }
        }

        /// <summary>Runs frames until the condition holds or the frame limit is reached; returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames && !quitRequested; i++)
            {
                if (condition())
                {
                    return true;
                }
                RunFrame();
            }
            return condition();
        }

        /// <summary>
        /// The player: one input event a line (see Input.QueueEvent), a frame for each event and one to
        /// release it, until the input ends or the game quits; then the quit messages.
        /// </summary>
        public static void Run(TextReader input)
        {
            RunFrame();
            string line;
            while (!quitRequested && (line = input.ReadLine()) != null)
            {
                Input.QueueEvent(line);
                RunFrame();
                RunFrame();
            }
            Quit();
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour and saves the player prefs.</summary>
        public static void Quit()
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (Object.IsAlive(b))
                {
                    Messages.Send(b, "OnApplicationQuit");
                }
            }
            PlayerPrefs.Save();
            quitRequested = true;
        }

        private static void runStarts()
        {
            while (pendingStart.Count > 0)
            {
                Behaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Behaviour b in batch)
                {
                    if (!Object.IsAlive(b) || started.Contains(b))
                    {
                        continue;
                    }
                    if (!b.isActiveAndEnabled)
                    {
                        continue;
                    }
                    started.Add(b);
                    object result = Messages.SendWithResult(b, "Start");
                    if (result is System.Collections.IEnumerator && b is MonoBehaviour)
                    {
                        ((MonoBehaviour)b).StartCoroutine((System.Collections.IEnumerator)result);
                    }
                }
            }
        }

        private static void runInvokes()
        {
            foreach (PendingInvoke inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || inv.time > Time.time + 0.0001f)
                {
                    continue;
                }
                if (!Object.IsAlive(inv.target))
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (inv.repeat >= 0f)
                {
                    inv.time += Math.Max(inv.repeat, FrameTime);
                }
                else
                {
                    invokes.Remove(inv);
                }
                if (inv.target.isActiveAndEnabled || inv.repeat < 0f)
                {
                    Messages.Invoke(inv.target, inv.method, new object[0]);
                }
            }
        }

        private static void runDestroys()
        {
            foreach (KeyValuePair<Object, float> p in pendingDestroy.ToArray())
            {
                if (p.Value <= Time.time + 0.0001f)
                {
                    pendingDestroy.Remove(p);
                    if (Object.IsAlive(p.Key))
                    {
                        p.Key.DestroyNow();
                    }
                }
            }
        }
        #endregion

        #region scenes
        internal static void UnloadScene(string sceneName)
        {
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad && g.sceneName == sceneName).ToArray())
            {
                DestroyGameObject(go);
            }
        }

        internal static void UnloadAllButPersistent()
        {
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToArray())
            {
                DestroyGameObject(go);
            }
        }
        #endregion

        /// <summary>Moves Application.persistentDataPath (savegames, player prefs, logs) to the given folder.</summary>
        public static void SetDataPath(string path)
        {
            Application.SetDataPath(path);
            PlayerPrefs.Reload();
        }

        /// <summary>Names a user layer (8..31), as the project's tag manager settings do for the player.</summary>
        public static void SetLayerName(int layer, string layerName)
        {
            LayerMask.RegisterLayer(layer, layerName);
        }

        /// <summary>Destroys every object and clears the clock, input, prefs cache, scenes and resource cache: a fresh player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.transform != null && go.transform.parent == null)
                {
                    DestroyGameObject(go);
                }
            }
            gameObjects.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            started.Clear();
            pendingDestroy.Clear();
            invokes.Clear();
            Coroutines.Clear();
            ScriptableObject.live.Clear();
            quitRequested = false;
            FrameStarted = null;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            Resources.ClearCache();
            SceneManager.Reset();
            Screen.Reset();
            Application.ResetEvents();
            Application.systemLanguage = SystemLanguage.English;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
    }
}
