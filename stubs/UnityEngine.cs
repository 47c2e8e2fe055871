// Plain stand-in for the Unity engine, not the engine itself: only the members that the scripts in
// src/ and the example call, written from those callers. Engine.Frame runs one frame; the example
// builds the scenes and sends the input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name;

        internal Object Clone() => (Object)MemberwiseClone();

        /// <summary>As in the engine, a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Gone(a) && Gone(b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        static bool Gone(Object o) => o is null || (o as GameObject ?? (o as Component)?.gameObject)?.destroyed == true;

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only game objects can be destroyed here, and only at the next flush; Unity's Destroy
        /// also takes components and other objects.
        /// </summary>
        public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);

        public static GameObject Instantiate(GameObject original) => Engine.Copy(original, original.transform.position, original.transform.rotation);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Copy(original, position, rotation);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf = true;
        internal bool destroyed;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes; no OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            // Awake runs at once even on an inactive object; Unity holds it back until the object
            // is first active.
            Engine.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => destroyed ? throw new InvalidOperationException(name + " has been destroyed") : components.OfType<T>().FirstOrDefault();

        /// <summary>Calls the method on every script of the object; tells whether one has it.</summary>
        public bool SendMessage(string methodName, object value = null)
        {
            // Gives whether any script has the method; Unity's SendMessage returns nothing and by
            // default logs an error when no script receives it.
            bool received = false;
            foreach (var component in components.ToList())
                received |= Engine.Call(component, methodName, value);
            return received;
        }

        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);

        /// <summary>
        /// A tag no object carries gives null here; Unity does the same for a defined tag but
        /// throws for one never defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);

        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            // Local position and scale are kept when reparenting; Unity's parent setter keeps the
            // world position instead.
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null) { localPosition = value; return; }
                Vector3 origin = parent.position, scale = parent.lossyScale;
                localPosition = new Vector3((value.x - origin.x) / scale.x, (value.y - origin.y) / scale.y, value.z - origin.z);
            }
        }

        public Transform GetChild(int index) => children[index];
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal List<(IEnumerator routine, float wake)> routines = new List<(IEnumerator, float)>();

        /// <summary>Runs the routine to its first yield now; Resume goes on once its wait is over.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Anything yielded other than WaitForSeconds, null included, counts as no wait, so a
            // routine started in Update resumes during that same frame; Unity resumes it the next
            // frame.
            if (routine.MoveNext())
                routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        internal void Resume()
        {
            var due = routines.FindAll(r => r.wake <= Time.time);
            routines.RemoveAll(r => r.wake <= Time.time);
            foreach (var r in due)
                StartCoroutine(r.routine);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        /// <summary>
        /// The force is added straight to velocity, with no mass or time step, and nothing here
        /// moves a body by its velocity or applies gravity, unlike Unity.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> values = new Dictionary<string, bool>();

        /// <summary>
        /// A trigger stays set until SetBool clears it; in Unity the animator resets it once a
        /// transition uses it.
        /// </summary>
        public void SetTrigger(string name) => values[name] = true;

        public void SetBool(string name, bool value) => values[name] = value;

        public bool GetBool(string name) => values.TryGetValue(name, out var value) && value;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public override Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;

        public Collision2D(Collider2D collider) => this.collider = collider;
    }

    /// <summary>An orthographic camera on an 800 x 600 screen, 60 pixels a world unit.</summary>
    public class Camera : Behaviour
    {
        const float pixelsPerUnit = 60;
        static readonly Vector3 screenCentre = new Vector3(400, 300);

        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + (position - screenCentre) / pixelsPerUnit;

        public Vector3 WorldToScreenPoint(Vector3 position) => (position - transform.position) * pixelsPerUnit + screenCentre;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        internal static float time;

        internal static void Advance(float step) => time += deltaTime = step * timeScale;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public override string ToString() => ((Vector3)this).ToString();
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 left => new Vector3(-1, 0);
        public static Vector3 right => new Vector3(1, 0);
        public static Vector3 up => new Vector3(0, 1);
        /// <summary>
        /// A zero vector gives NaN components here; Unity returns a zero vector.
        /// </summary>
        public Vector3 normalized => this / (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
        public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 min => center - size / 2;
        public Vector3 max => center + size / 2;

        public bool Contains(Vector3 point) => min.x <= point.x && point.x <= max.x && min.y <= point.y && point.y <= max.y;

        public bool Intersects(Bounds other) => min.x < other.max.x && other.min.x < max.x && min.y < other.max.y && other.min.y < max.y;
    }

    /// <summary>The stand-in's own loop: the objects of the scene and one frame at a time.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        public static List<GameObject> Live() => scene.Where(g => g.activeInHierarchy).ToList();

        /// <summary>Takes an object the host built, with its children, out of the scene.</summary>
        public static GameObject Prefab(GameObject original)
        {
            foreach (var g in Tree(original))
                scene.Remove(g);
            return original;
        }

        static IEnumerable<GameObject> Tree(GameObject root) => root.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(root);

        public static void Frame(float step)
        {
            Flush();
            Time.Advance(step);
            var behaviours = Live().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var b in behaviours.Where(b => !b.started).ToList())
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours)
                Call(b, "Update");
            foreach (var b in behaviours)
                b.Resume();
            Physics();
            foreach (var b in behaviours)
                Call(b, "LateUpdate");
            Flush();
        }

        /// <summary>Sends Enter for each pair of colliders that begins to overlap and Exit for each trigger pair that ends.</summary>
        static void Physics()
        {
            var colliders = Live().SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Contacts are reported between any two enabled colliders, with or without a
                    // Rigidbody2D, and nothing is ever pushed apart; Unity needs a Rigidbody2D on
                    // one side for these messages and sends Stay and collision Exit messages too.
                    if (a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds))
                        continue;
                    now.Add((a, b));
                    if (contacts.Contains((a, b)))
                        continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    a.gameObject.SendMessage(trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D(b));
                    b.gameObject.SendMessage(trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? a : new Collision2D(a));
                }
            foreach (var (a, b) in contacts.Except(now))
                if ((a.isTrigger || b.isTrigger) && !a.gameObject.destroyed && !b.gameObject.destroyed)
                {
                    a.gameObject.SendMessage("OnTriggerExit2D", b);
                    b.gameObject.SendMessage("OnTriggerExit2D", a);
                }
            contacts = now;
        }

        static void Flush()
        {
            foreach (var g in doomed.SelectMany(Tree).ToList())
            {
                g.destroyed = true;
                scene.Remove(g);
            }
            doomed.Clear();
            SceneManagement.SceneManager.Apply();
        }

        internal static bool Call(Component target, string method, object value = null)
        {
            var m = target is MonoBehaviour ? target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
            try
            {
                m?.Invoke(target, value == null ? null : new[] { value });
            }
            catch (Exception e)
            {
                Console.WriteLine((e as TargetInvocationException)?.InnerException ?? e);
            }
            return m != null;
        }

        /// <summary>Copies the object with its children and components; references inside the copy point at the copy.</summary>
        internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Clone(original, map);
            foreach (var item in map.Values)
                for (var type = item.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(item) is Object value && map.TryGetValue(value, out var mapped))
                            field.SetValue(item, mapped);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var component in Tree(copy).SelectMany(g => g.components).ToList())
                Call(component, "Awake");
            return copy;
        }

        static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = (GameObject)original.Clone();
            map[original] = copy;
            scene.Add(copy);
            copy.components = original.components.Select(c =>
            {
                var component = (Component)c.Clone();
                if (component is MonoBehaviour script)
                    (script.started, script.routines) = (false, new List<(IEnumerator, float)>());
                return (Component)(map[c] = component);
            }).ToList();
            ((Transform)map[original.transform]).children = original.transform.children.Select(child =>
            {
                Clone(child.gameObject, map);
                return (Transform)map[child];
            }).ToList();
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>The build settings: the host names each scene and gives the code that builds it.</summary>
        public static (string name, Action build)[] buildList;
        static int active, pending = -1;

        public static Scene GetActiveScene() => new Scene { name = buildList[active].name, buildIndex = active };

        public static void LoadScene(string sceneName) => LoadScene(Array.FindIndex(buildList, s => s.name == sceneName));

        /// <summary>The scene is built at the end of the frame, or before the next one when called between frames.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= buildList.Length)
                Debug.Log("That scene is not in the build list");
            else
                pending = sceneBuildIndex;
        }

        internal static void Apply()
        {
            if (pending < 0)
                return;
            foreach (var g in Engine.scene)
                g.destroyed = true;
            Engine.scene.Clear();
            Engine.doomed.Clear();
            (active, pending) = (pending, -1);
            buildList[active].build();
        }
    }
}
