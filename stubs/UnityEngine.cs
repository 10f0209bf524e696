// Stand-in for the Unity engine (UnityEngine), not Unity itself: only the types and members that
// src/ calls, written from those calls, doing the engine's work headless. Engine is the host's
// handle: it runs frames with a fixed step; Input.held and Input.mousePosition are set by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The scene, the frame loop, coroutines, invokes and 2D trigger and collision events.</summary>
    public static class Engine
    {
        public static float step = 1f / 60;
        public static bool quit;
        public static int frame;
        internal static readonly List<GameObject> scene = new();
        static readonly List<Routine> routines = new();
        static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();

        /// <summary>Empties the scene and the engine's state, and reloads PlayerPrefs, for a new level.</summary>
        public static void Clear()
        {
            scene.Clear();
            routines.Clear();
            contacts.Clear();
            quit = false;
            frame = 0;
            Time.timeScale = 1;
            Input.held.Clear();
            Input.mousePosition = Vector3.zero;
            Input.Begin();
            PlayerPrefs.Load();
        }

        /// <summary>Takes an object and its children out of the scene, so it serves as a prefab.</summary>
        public static GameObject Prefab(GameObject prefab)
        {
            foreach (var g in prefab.Tree()) scene.Remove(g);
            return prefab;
        }

        /// <summary>One frame: Start for new behaviours, physics, Update, then coroutines and invokes.</summary>
        public static void Frame()
        {
            // Only Start, Update, trigger and collision-enter messages, coroutines and invokes run
            // in this stub; Unity also calls Awake, OnEnable, FixedUpdate and LateUpdate, which
            // are never called here.
            Input.Begin();
            var behaviours = Behaviours();
            foreach (var b in behaviours.Where(b => !b.started && b.Live))
            {
                b.started = true;
                Call(b, "Start");
            }
            Physics();
            foreach (var b in behaviours.Where(b => b.started && b.Live)) Call(b, "Update");
            foreach (var r in routines.ToArray()) r.Tick();
            routines.RemoveAll(r => r.done);
            Input.End();
            frame++;
        }

        static List<MonoBehaviour> Behaviours() =>
            scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static void Physics()
        {
            var live = scene.Where(g => g.activeInHierarchy).ToList();
            foreach (var rb in live.SelectMany(g => g.components.OfType<Rigidbody2D>()))
                rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);

            var colliders = live.SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
            var moves = colliders.Select(c => c.body != null).ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && (moves[i] || moves[j]) && a.Overlaps(b))
                        now.Add((a, b));
                }
            // Only enter messages and trigger exits are sent, and solid boxes are never pushed
            // apart here; Unity also sends OnTriggerStay2D, OnCollisionStay2D and
            // OnCollisionExit2D, and stops non-trigger bodies at each other.
            var old = contacts;
            contacts = now;
            foreach (var (a, b) in old.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)))
            {
                Send(a.gameObject, "OnTriggerExit2D", b);
                Send(b.gameObject, "OnTriggerExit2D", a);
            }
            foreach (var (a, b) in now.Where(p => !old.Contains(p)))
            {
                bool trigger = a.isTrigger || b.isTrigger;
                Send(a.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D(b.gameObject));
                Send(b.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? a : new Collision2D(a.gameObject));
            }
        }

        /// <summary>Calls a message on every script of an active object, private methods included.</summary>
        static void Send(GameObject g, string message, object argument)
        {
            if (!g.activeInHierarchy) return;
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Call(b, message, argument);
        }

        internal static object Call(MonoBehaviour b, string name, params object[] args)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || b.Gone) return null;
            return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
        }

        internal static void Start(Routine r)
        {
            routines.Add(r);
            r.Next();
        }

        internal static void Stop(MonoBehaviour owner, Func<Routine, bool> which)
        {
            foreach (var r in routines.Where(r => r.owner == owner && which(r))) r.done = true;
        }
    }

    /// <summary>A running coroutine, or a repeating invoke when invoke names its method.</summary>
    class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public string invoke;
        public bool done;
        object wait;
        float waited;

        public void Tick()
        {
            // A routine here ends only when its owner is destroyed or stopped; in Unity,
            // deactivating the owner's GameObject also stops its coroutines.
            if (done || owner.Gone)
            {
                done = true;
                return;
            }
            switch (wait)
            {
                case WaitForSeconds w:
                    waited += Time.deltaTime;
                    if (waited < w.seconds) return;
                    break;
                case WaitUntil u:
                    if (!u.predicate()) return;
                    break;
                case WaitWhile w:
                    if (w.predicate()) return;
                    break;
            }
            Next();
        }

        public void Next()
        {
            if (!steps.MoveNext()) done = true;
            wait = steps.Current;
            waited = 0;
        }
    }

    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;
        internal virtual bool Gone => destroyed;

        static bool IsGone(Object o) => o is null || o.Gone;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => IsGone(a) ? IsGone(b) : !IsGone(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Components are copied member by member here, so a field that points at the
            // original's own children or components still points there in the copy; Unity's
            // Instantiate repoints such references at the copy.
            var copy = Source(original).Copy(null, Source(original).name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return Pick(copy, original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            Pick(Source(original).Copy(parent, Source(original).name + "(Clone)"), original);

        static GameObject Source(Object o) => o is Component c ? c.gameObject : (GameObject)o;

        static T Pick<T>(GameObject copy, T original) where T : Object =>
            (T)(original is Component c ? copy.components.First(k => k.GetType() == c.GetType()) : (Object)copy);

        /// <summary>
        /// Destroy takes effect at once in this stub, so the object compares equal to null on the
        /// very next line; Unity delays destruction until after the current frame's update loop.
        /// </summary>
        public static void Destroy(Object o)
        {
            var g = Source(o);
            foreach (var t in g.Tree())
            {
                t.destroyed = true;
                Engine.scene.Remove(t);
            }
            g.transform.parent = null;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active = true;
        internal readonly List<Component> components = new();
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = Add(new Transform());
            Engine.scene.Add(this);
        }

        /// <summary>
        /// Only the flag is set here; Unity also calls OnEnable or OnDisable on the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public bool CompareTag(string t) => tag == t;
        public T AddComponent<T>() where T : Component, new() => Add(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Depth first through this object and its children, inactive ones included.</summary>
        public T GetComponentInChildren<T>() => Tree().SelectMany(g => g.components.OfType<T>()).FirstOrDefault();

        public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        internal T Add<T>(T c) where T : Component
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        internal GameObject Copy(Transform parent, string copyName)
        {
            var copy = new GameObject(copyName) { tag = tag, active = active };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.rotation = transform.rotation;
            foreach (var c in components.Where(c => c is not Transform)) copy.Add(c.Copy());
            foreach (var child in transform.children) child.gameObject.Copy(copy.transform, child.gameObject.name);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        internal override bool Gone => gameObject.destroyed;
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal bool Live => enabled && gameObject.activeInHierarchy;

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.started = false;
            return copy;
        }

        /// <summary>Runs the coroutine up to its first yield at once, as Unity does.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Start(new Routine { owner = this, steps = routine });
        public void StartCoroutine(string methodName, object value) => StartCoroutine((IEnumerator)Engine.Call(this, methodName, value));
        public void StopAllCoroutines() => Engine.Stop(this, r => r.invoke == null);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.Start(new Routine { owner = this, steps = Repeat(methodName, time, repeatRate), invoke = methodName });
        public void CancelInvoke(string methodName) => Engine.Stop(this, r => r.invoke == methodName);

        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Engine.Call(this, methodName);
                yield return new WaitForSeconds(repeatRate);
            }
        }
    }

    public class ScriptableObject : Object { }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        Transform parentTransform;
        internal readonly List<Transform> children = new();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        /// <summary>
        /// World position here is the parent's position plus localPosition; Unity also applies the
        /// parent's rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal Rigidbody2D body => GetComponent<Rigidbody2D>();
    }

    /// <summary>An axis-aligned box of size around its object's position; rotation is not taken in.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(BoxCollider2D o)
        {
            Vector2 a = transform.position, b = o.transform.position;
            return Math.Abs(a.x - b.x) * 2 < size.x + o.size.x && Math.Abs(a.y - b.y) * 2 < size.y + o.size.y;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }
        public Collision2D(GameObject other) => gameObject = other;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Sprite : Object { }

    public class Canvas : Behaviour { }

    /// <summary>One screen unit is one world unit; the screen's centre is at the camera.</summary>
    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

        /// <summary>z of the point is its distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 point) => transform.position + point;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 right => new Vector2(1, 0);
        internal float magnitude => MathF.Sqrt(x * x + y * y);

        public void Normalize()
        {
            float m = magnitude;
            this = m > 1e-5f ? new Vector2(x / m, y / m) : zero;
        }

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float half = angle * Mathf.Deg2Rad / 2, s = MathF.Sin(half) / MathF.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(half));
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180f / MathF.PI;
        internal const float Deg2Rad = MathF.PI / 180f;
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Abs(float f) => Math.Abs(f);
        // Halves round to even, as in Unity.
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        static readonly System.Random random = new();

        /// <summary>The maximum is left out.</summary>
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    /// <summary>Scaled time: the engine's fixed step times timeScale.</summary>
    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// Whatever real time a frame takes, unlike Unity, where deltaTime is the measured duration
        /// of the last frame.
        /// </summary>
        public static float deltaTime => Engine.step * timeScale;
    }

    /// <summary>
    /// Only these keys exist in this stub, and their numeric values differ from Unity's KeyCode
    /// values, so only the names match.
    /// </summary>
    public enum KeyCode { None, Space, Escape, LeftShift, Mouse0, A, C, D, E, F, I, S, W, X, UpArrow, DownArrow, LeftArrow, RightArrow }

    /// <summary>The host puts the keys and mouse buttons held this frame in held; down and up follow from the last frame.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new();
        public static Vector3 mousePosition;
        static HashSet<KeyCode> now = new(), last = new();

        internal static void Begin() => now = new HashSet<KeyCode>(held);
        internal static void End() => last = now;

        public static bool GetKey(KeyCode key) => now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => now.Contains(key) && !last.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !now.Contains(key) && last.Contains(key);

        /// <summary>
        /// Axes here jump straight to -1, 0 or 1, and any name but Horizontal reads W, S and the up
        /// and down arrows; Unity's default axes ramp up gradually, and an unknown axis name throws
        /// an ArgumentException.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal"
            ? Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow)
            : Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);

        static float Axis(KeyCode key, KeyCode arrow) => GetKey(key) || GetKey(arrow) ? 1 : 0;
    }

    /// <summary>Kept in the file that PLAYERPREFS_PATH names, else playerprefs.txt here.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new();
        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt";

        static PlayerPrefs() => Load();

        /// <summary>
        /// Values are read from the file at startup and again by Engine.Clear, which drops any
        /// value set but not yet saved; Unity keeps unsaved values in memory across scene loads.
        /// </summary>
        internal static void Load() => values = File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static void SetFloat(string key, float value) => values[key] = value.ToString("R", CultureInfo.InvariantCulture);
        public static void SetInt(string key, int value) => values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void Save() => File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
    }

    public static class Application
    {
        /// <summary>Tells the host to stop.</summary>
        public static void Quit() => Engine.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitUntil
    {
        public readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public class WaitWhile
    {
        public readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : System.Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : System.Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class CreateAssetMenuAttribute : System.Attribute { }
}
