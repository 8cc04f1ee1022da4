// Stand-in for Unity's engine (UnityEngine): objects, components, the frame loop, scenes, time and input.
// Engine is the host's part (Unity's player): the start's scenes and frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Only this object's own components are copied, shallowly, and its Transform's
            // children are skipped. Unity clones the whole hierarchy.
            foreach (var c in original.components.Where(c => c is not Transform))
            {
                var clone = (Component)c.MemberwiseClone();
                if (clone is MonoBehaviour b) b.routines = new();
                copy.Attach(clone);
            }
            return copy;
        }

        public static void Destroy(GameObject obj) => obj.destroyed = true;

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;

        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new();
        internal bool destroyed, kept;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            Attach(transform = new Transform());
            if (inScene) Engine.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Engine.Send(c, "Awake");
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 _position;
        readonly List<Transform> children = new();
        /// <summary>
        /// Turning a parent here neither moves nor turns its children, unlike Unity.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        // Children keep their offset from their parent
        public Vector3 position
        {
            get => _position;
            set { foreach (var c in children) c.position += value - _position; _position = value; }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// The child is never removed from a former parent and a null parent throws, whereas Unity
        /// reparents and accepts null.
        /// </summary>
        public void SetParent(Transform parent) => parent.children.Add(this);
        public IEnumerator GetEnumerator() => children.GetEnumerator();
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal List<(IEnumerator routine, int frame, float wake)> routines = new();

        // Runs the coroutine up to its first yield at once
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((routine, Time.frameCount, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        internal void ResumeCoroutines()
        {
            foreach (var r in routines.ToList())
                if (Time.frameCount > r.frame && Time.time >= r.wake - 1e-4f)
                {
                    routines.Remove(r);
                    StartCoroutine(r.routine);
                }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Engine
    {
        public static readonly List<GameObject> objects = new();
        public static Action[] scenes = { };
        internal static int activeScene, pendingScene = -1;
        static HashSet<(Collider, Collider)> touching = new();

        // Calls a script's message (Awake, Start, Update, ...) by name; as Unity does, an exception is logged and play goes on
        public static void Send(Component c, string message, params object[] args)
        {
            try { c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }

        public static T Find<T>() => objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

        // A prefab: an object kept out of the scene until instantiated
        public static GameObject Prefab(string name) => new GameObject(name, false);

        // Starts the player afresh on a scene
        public static void Boot(int scene)
        {
            objects.Clear();
            Time.frameCount = 0;
            Input.Reset();
            Application.hasQuit = false;
            Load(scene);
        }

        static void Load(int scene)
        {
            pendingScene = -1;
            objects.RemoveAll(o => !o.kept);
            touching.Clear();
            activeScene = scene;
            scenes[scene]();
        }

        // One frame of Time.deltaTime
        public static void Frame()
        {
            Time.frameCount++;
            var components = objects.SelectMany(o => o.components).ToList();
            var behaviours = components.OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            // FixedUpdate runs exactly once per frame, whereas Unity runs it as many times as its
            // fixed step fits in the frame.
            foreach (var b in behaviours) Send(b, "FixedUpdate");
            Triggers(components.OfType<Collider>().ToList());
            foreach (var b in behaviours) Send(b, "Update");
            foreach (var b in behaviours) b.ResumeCoroutines();
            objects.RemoveAll(o => o.destroyed);
            Input.Reset(false);
            if (pendingScene >= 0) Load(pendingScene);
        }

        // OnTriggerEnter on both objects when a trigger starts to overlap another collider
        static void Triggers(List<Collider> colliders)
        {
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Any pair with a trigger fires here, whereas Unity also needs a Rigidbody on
                    // one of the two. Exit and stay messages are never sent.
                    if (!(a.isTrigger || b.isTrigger) || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    foreach (var s in a.gameObject.GetComponents<MonoBehaviour>()) Send(s, "OnTriggerEnter", b);
                    foreach (var s in b.gameObject.GetComponents<MonoBehaviour>()) Send(s, "OnTriggerEnter", a);
                }
            touching = now;
        }
    }

    public static class Time
    {
        /// <summary>
        /// The frame time is fixed at 0.02 s instead of being measured.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static int frameCount { get; internal set; }
        public static float time => frameCount * deltaTime;
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new();
        static readonly HashSet<string> down = new(), up = new();
        public static Vector3 mousePosition;

        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);

        // The host's side: what the keyboard and mouse do
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void SetButton(string buttonName, bool pressed) => (pressed ? down : up).Add(buttonName);

        internal static void Reset(bool all = true)
        {
            down.Clear();
            up.Clear();
            if (!all) return;
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Application
    {
        public static bool hasQuit;

        public static void Quit() => hasQuit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) => Console.Error.WriteLine($"line {start} {end} {color}");
    }

    // Drawn into the scene view: printed
    public static class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius) => Console.WriteLine($"  sphere {center} radius {radius}");
        public static void DrawLine(Vector3 from, Vector3 to) => Console.WriteLine($"  line {from} {to}");
    }

    public static class Random { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };

        // Loaded at the end of the frame
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.scenes.Length)
                Debug.Log($"Error: scene with build index {sceneBuildIndex} couldn't be loaded");
            else
                Engine.pendingScene = sceneBuildIndex;
        }
    }
}
