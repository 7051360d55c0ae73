// Stand-in for the Unity engine: the host's part (scenes, frames, messages, input), time,
// physics, logging, application and saved preferences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the stand-in: it registers the scenes it builds in code, loads them and
    /// runs frames.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> roots = new List<GameObject>();
        public static TextWriter log = Console.Out;
        public static bool quit;
        internal static int pendingScene = -1;
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static void AddScene(int index, Action build) => scenes[index] = build;

        public static void Load(int index)
        {
            foreach (GameObject root in roots.ToList())
            {
                Kill(root);
            }
            contacts.Clear();
            doomed.Clear();
            pendingScene = -1;
            scenes[index]();
            foreach (GameObject root in roots.ToList())
            {
                if (root.activeInHierarchy) Awaken(root);
            }
        }

        public static void Frame()
        {
            if (pendingScene >= 0)
            {
                Load(pendingScene);
            }
            Time.time += Time.deltaTime;
            Touch();
            var behaviours = Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours)
            {
                if (Runs(b) && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (Runs(b) && b.started) Send(b, "Update");
            }
            Input.down.Clear();
            foreach (Object obj in doomed.ToList())
            {
                Kill(obj);
            }
            doomed.Clear();
        }

        static bool Runs(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        internal static IEnumerable<GameObject> Active() => roots.ToList().SelectMany(r => r.Tree()).Where(g => g.activeInHierarchy);

        // Awake on the behaviours of the object's active part that have not had it; sources that
        // play on awake start.
        internal static void Awaken(GameObject obj)
        {
            foreach (Behaviour b in obj.Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).ToList())
            {
                if (b.awoken) continue;
                b.awoken = true;
                if (b is MonoBehaviour m) Send(m, "Awake");
                if (b is AudioSource source && source.playOnAwake) source.Play();
            }
        }

        static void Kill(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject g)
            {
                if (g.transform.parent is null) roots.Remove(g); else g.transform.parent.children.Remove(g.transform);
                foreach (GameObject part in g.Tree())
                {
                    part.destroyed = true;
                    part.components.ForEach(c => c.destroyed = true);
                }
            }
        }

        // Messages are private methods found by name; an exception in one is logged and the frame
        // goes on.
        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method))
            {
                method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(b.GetType(), message)] = method;
            }
            try
            {
                method?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                log.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        // Before the frame's updates, as in the engine: overlapping colliders get OnTriggerEnter on
        // the first frame, OnTriggerStay on later ones.
        static void Touch()
        {
            var colliders = Active().SelectMany(g => g.components.OfType<Collider>()).OrderBy(c => c.id).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!a.Overlaps(b)) continue;
                    string message = contacts.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                    now.Add((a, b));
                    a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Send(m, message, b));
                    b.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Send(m, message, a));
                }
            }
            contacts = now;
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime = 0.02f;
    }

    public enum KeyCode { Alpha1, Alpha2, Q, E }

    public static class Input
    {
        // The host sets them: down in the one frame of a press, held while a key is held.
        public static readonly HashSet<string> down = new HashSet<string>(), held = new HashSet<string>();
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    /// <summary>An axis-aligned box of the given size around its object's position.</summary>
    public class Collider : Component
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Overlaps(Collider other)
        {
            Vector3 d = transform.position - other.transform.position;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) >= (size[i] + other.size[i]) / 2) return false;
            }
            return true;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public static class Physics
    {
        // Hits the nearest active collider on a layer in the mask; a ray that starts inside a
        // collider does not hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            direction = direction.normalized;
            foreach (Collider c in Engine.Active().SelectMany(g => g.components.OfType<Collider>()))
            {
                if ((layerMask >> c.gameObject.layer & 1) == 0) continue;
                float near = 0, far = float.PositiveInfinity;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    float low = c.transform.position[i] - c.size[i] / 2 - origin[i];
                    float high = low + c.size[i];
                    inside &= low < 0 && high > 0;
                    if (direction[i] == 0)
                    {
                        if (low > 0 || high < 0) far = -1;
                        continue;
                    }
                    near = Math.Max(near, Math.Min(low / direction[i], high / direction[i]));
                    far = Math.Min(far, Math.Max(low / direction[i], high / direction[i]));
                }
                if (!inside && near <= far && near <= hitInfo.distance)
                {
                    hitInfo = new RaycastHit { transform = c.transform, distance = near };
                }
            }
            return hitInfo.transform != null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.log.WriteLine(message);
    }

    public static class Application
    {
        // The game's data folder, beside the program; a test may point it elsewhere.
        public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
        public static void Quit() => Engine.quit = true;
    }

    // Kept in memory.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        // The scene the host built for that index replaces the current one at the next frame.
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Engine.pendingScene = sceneBuildIndex;
    }
}
