// Stands in for the Unity engine's player loop, time, scenes, input and application. Engine is the
// few members that only the host uses: register scenes, run a frame, reset between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The host's scenes by build index: each builds its objects.</summary>
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static bool quit;

        /// <summary>Every object active in the scene, in the order they were made.</summary>
        public static IEnumerable<GameObject> active => objects.Where(g => g.activeInHierarchy).ToList();

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool building;
        internal static int? sceneToLoad;
        internal static int activeScene = -1;
        static bool firstFrame;
        static int frameCount;
        static float fixedTime;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at, repeat;
        }

        /// <summary>A prefab: an object kept out of the scene, only ever copied.</summary>
        public static GameObject MakePrefab(GameObject prefab)
        {
            foreach (GameObject g in prefab.Tree())
            {
                g.inScene = false;
                objects.Remove(g);
            }
            return prefab;
        }

        /// <summary>Destroys everything and sets time and input back, for a fresh start.</summary>
        public static void Reset()
        {
            objects.ToList().ForEach(DestroyNow);
            toDestroy.Clear();
            invokes.Clear();
            coroutines.Clear();
            sceneToLoad = null;
            quit = false;
            Time.timeScale = 1;
            Time.time = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = fixedTime = 0;
            Input.axes.Clear();
            Physics2D.contacts.Clear();
        }

        public static void Frame(float seconds = 1 / 60f)
        {
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += seconds;
            if (!firstFrame)
            {
                Time.timeSinceLevelLoad += Time.deltaTime;
            }
            firstFrame = false;

            StartNew();
            // Inside a physics step, deltaTime is the fixed step, as in the engine.
            float frameTime = Time.deltaTime;
            for (fixedTime += frameTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Step();
            }
            Time.deltaTime = frameTime;
            StartNew();
            Broadcast("Update");
            foreach (Invocation invocation in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(invocation);
                if (invocation.owner)
                {
                    if (invocation.repeat >= 0)
                    {
                        invocation.at += invocation.repeat;
                        invokes.Add(invocation);
                    }
                    invocation.owner.Call(invocation.method);
                }
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.frame < frameCount && coroutine.until <= Time.time && coroutines.Contains(coroutine))
                {
                    Resume(coroutine);
                }
            }
            Broadcast("LateUpdate");
            Input.pressed.Clear();

            toDestroy.ToList().ForEach(DestroyNow);
            toDestroy.Clear();
            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                objects.Where(g => g.transform.parent == null && !g.kept).ToList().ForEach(DestroyNow);
                building = true;
                scenes[index]();
                building = false;
                activeScene = index;
                Time.timeSinceLevelLoad = 0;
                firstFrame = true;
                objects.Where(g => g.transform.parent == null).ToList().ForEach(Awaken);
            }
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
        }

        /// <summary>Start runs just before a script's first Update.</summary>
        static void StartNew()
        {
            List<MonoBehaviour> fresh;
            while ((fresh = Live().Where(b => b.awoken && !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour behaviour in fresh)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in Live())
            {
                if (behaviour.started && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Call(message);
                }
            }
        }

        internal static void Awaken(GameObject root)
        {
            foreach (GameObject g in root.Tree().Where(g => g.activeInHierarchy && g.inScene).ToList())
            {
                foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
                {
                    behaviour.awoken = true;
                    behaviour.Call("Awake");
                }
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject root)
            {
                root.transform.parent = null;
                foreach (GameObject g in root.Tree().ToList())
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                    objects.Remove(g);
                }
            }
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
        }

        internal static void Resume(Coroutine coroutine)
        {
            MonoBehaviour owner = coroutine.owner;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy || !coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.frame = frameCount;
            // Only WaitForSeconds is understood here. Any other yielded value, a nested routine
            // included, resumes the coroutine next frame, whereas Unity waits for a nested
            // coroutine to finish.
            coroutine.until = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float until;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static float timeSinceLevelLoad;
        public static float realtimeSinceStartup;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
    }

    public static class Input
    {
        /// <summary>Set by the host: buttons and keys down in this frame, and axes held.</summary>
        public static readonly HashSet<string> pressed = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// An axis that was never set reads 0 here; Unity throws an ArgumentException for a name
        /// not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0;
        public static bool GetButtonDown(string buttonName) => pressed.Contains(buttonName);
        public static bool GetMouseButtonDown(int button) => pressed.Contains("Mouse" + button);
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } =
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "BerryPet")).FullName;

        /// <summary>
        /// This only sets the flag that stops the host's loops, whereas a Unity player exits.
        /// </summary>
        public static void Quit() => Engine.quit = true;
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output, mixed into the host's replies, rather than to Unity's
        /// console and log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
