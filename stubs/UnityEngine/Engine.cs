// Stand-in for the Unity engine (not Unity): the object model, scripts and frame loop that src/ calls,
// with a small host API (Host) through which the example and the tests load scenes and run frames.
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
        public HideFlags hideFlags;
        internal bool destroyed;

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        internal virtual void Kill() => destroyed = true;

        public static void Destroy(Object obj, float t = 0) => Host.pending.Add((obj, Host.time + t));

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = Clone(original, parent, map);
            foreach (var (from, to) in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var v = f.GetValue(from);
                        if (!f.IsInitOnly)
                            f.SetValue(to, v != null && map.TryGetValue(v, out var m) ? m : v);
                    }
            return clone;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = Instantiate(original, null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        static GameObject Clone(GameObject o, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(o.name) { tag = o.tag, layer = o.layer };
            g.SetActive(o.activeSelf);
            g.transform.Attach(parent);
            g.transform.localPosition = o.transform.localPosition;
            g.transform.local = o.transform.local;
            map[o] = g;
            map[o.transform] = g.transform;
            foreach (var c in o.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var child in o.transform.children.ToArray())
                Clone(child.gameObject, g.transform, map);
            return g;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        bool active = true;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// This only sets the flag. Unity also sends OnEnable or OnDisable to the object's scripts,
        /// and this stub never sends either.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public bool CompareTag(string t) => tag == t;

        /// <summary>
        /// This stub never sends Awake or OnEnable, while Unity sends them as a component is added.
        /// Here a script first runs at Start, on the next frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : Component
        {
            if (!activeInHierarchy)
                return null;
            return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c is not null);
        }

        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        /// <summary>
        /// No OnDestroy is sent here, unlike Unity, which calls OnDestroy on each destroyed script.
        /// </summary>
        internal override void Kill()
        {
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            foreach (var child in transform.children.ToArray())
                child.gameObject.Kill();
            transform.parent?.children.Remove(transform);
            Host.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool started;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Host.Resume(this, routine);
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        internal Quaternion local = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : parent.rotation.Inverse() * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent is null ? local : parent.rotation * local;
            set => local = parent is null ? value : parent.rotation.Inverse() * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 right => rotation * new Vector3(1, 0, 0);
        public Transform root => parent is null ? this : parent.root;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// This matches only a direct child's name, while Unity's Transform.Find also accepts a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);

        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Attach(p);
            position = pos;
            rotation = rot;
        }

        internal void Attach(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public void LookAt(Vector3 point)
        {
            Vector3 d = point - position;
            if (d.magnitude < 1e-6f)
                return;
            rotation = Quaternion.Euler(-MathF.Asin(d.y / d.magnitude) * Mathf.Rad, MathF.Atan2(d.x, d.z) * Mathf.Rad, 0);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// What Unity does around the scripts: scene builders by index, frames of 0.02 s, input, sounds played.
    /// </summary>
    public static class Host
    {
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly List<(AudioClip clip, float pitch, Vector3 position)> sounds = new List<(AudioClip, float, Vector3)>();
        public static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static bool quit;
        public static int frame;
        public static float time => frame * Time.deltaTime;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> pending = new List<(Object, float)>();
        static List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        internal static int load = -1;

        public static Shader LoadShader(string name) => shaders[name] = new Shader { name = name };

        public static void Press(string name)
        {
            held.Add(name);
            down.Add(name);
        }

        public static void Release()
        {
            held.Clear();
            down.Clear();
            axes.Clear();
        }

        public static void Load(int index)
        {
            foreach (var g in objects.ToArray())
                g.Kill();
            pending.Clear();
            routines.Clear();
            Physics.overlaps.Clear();
            load = -1;
            quit = false;
            Application.loadedLevel = index;
            scenes[index]();
        }

        /// <summary>Runs frames; with physics false they have no physics step, as fast frames in Unity may not.</summary>
        public static void Run(int frames = 1, bool physics = true)
        {
            for (int i = 0; i < frames && !quit; i++)
            {
                Frame(physics);
                down.Clear();
            }
        }

        static void Frame(bool physics)
        {
            Send("Start");
            if (physics)
            {
                // FixedUpdate and the physics step run exactly once per frame here, while Unity
                // runs them zero or more times per frame, depending on elapsed time.
                Send("FixedUpdate");
                Physics.Step();
            }
            Send("Update");
            var due = routines;
            routines = new List<(MonoBehaviour, IEnumerator, float)>();
            // A routine whose object is inactive waits here and resumes once the object is active
            // again. Unity instead stops an object's coroutines when the object is deactivated.
            foreach (var r in due.Where(r => !r.owner.destroyed))
                if (r.at > time + 1e-4f || !r.owner.gameObject.activeInHierarchy)
                    routines.Add(r);
                else
                    Resume(r.owner, r.routine);
            Send("LateUpdate");
            frame++;
            foreach (var p in pending.ToArray())
                if (p.at <= time + 1e-4f)
                {
                    pending.Remove(p);
                    p.obj.Kill();
                }
            if (load >= 0)
                Load(load);
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, time + (routine.Current is WaitForSeconds w ? w.seconds : Time.deltaTime)));
        }

        static void Send(string message)
        {
            foreach (var g in objects.ToArray())
                Send(g, message);
        }

        internal static void Send(GameObject g, string message, params object[] args)
        {
            foreach (var s in g.components.OfType<MonoBehaviour>().ToArray())
            {
                if (s.destroyed || !s.enabled || !s.gameObject.activeInHierarchy || s.started != (message != "Start"))
                    continue;
                s.started = true;
                s.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(s, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }
}
