// Stand-in for the Unity engine's core (namespace UnityEngine), not Unity itself: objects, transforms,
// behaviours and their messages, coroutines, prefabs, tags and Random, on simulated time. Only the
// members that the game's scripts and the example call; Host is the frame loop, a stand-in only.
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
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) =>
            a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        /// <summary>The clone keeps the prefab's local position under its new parent.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent) =>
            Host.Clone(original, parent, original.transform.localPosition, original.transform.rotation, false);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null) =>
            Host.Clone(original, parent, position, rotation, true);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Host.doomed.Add((GameObject)obj);

        /// <summary>
        /// Only a GameObject is accepted. A component here throws InvalidCastException, whereas
        /// Unity's DestroyImmediate removes just that component.
        /// </summary>
        public static void DestroyImmediate(Object obj) => Host.Kill((GameObject)obj);

        /// <summary>
        /// A component here throws InvalidCastException, whereas Unity's DontDestroyOnLoad accepts
        /// a component and keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept, prefab;
        /// <summary>
        /// Any string can be assigned here, unlike Unity, which throws when the tag is not defined
        /// in the project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }

        /// <summary>Of the component types, only RectTransform is taken: it becomes the transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            Host.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => !destroyed && !transform.root.gameObject.prefab;

        /// <summary>
        /// Only the flag changes here. Unity also sends OnEnable or OnDisable and stops the
        /// object's coroutines on deactivation, but here coroutines go on.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Host.Attach(this, component);
            // Awake runs here even on an inactive object, unlike Unity, which waits until the
            // object is first active.
            if (!Host.loading && component is MonoBehaviour behaviour && inScene) Host.Awake(behaviour);
            return component;
        }

        public T GetComponent<T>() => transform is T own ? own : components.OfType<T>().FirstOrDefault();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// An undefined tag gives an empty array here, so FindGameObjectWithTag gives null, unlike
        /// Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Host.objects.Where(g => g.tag == tag && g.inScene && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// Inactive children are searched too, unlike Unity's default, which skips inactive
        /// objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null) return own;
            for (int i = 0; i < transform.childCount; i++)
            {
                T found = transform.GetChild(i).GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        /// <summary>
        /// Only WaitForSeconds delays a routine here. Any other yielded value resumes on the next
        /// coroutine pass, without running a yielded IEnumerator as Unity would.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Host.Run(new Host.Routine { owner = this, body = routine });
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        public Transform parent => parentTransform;
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Parent rotation and scale are ignored here, unlike Unity, where a child's world position
        /// follows both.
        /// </summary>
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>Keeps the world position; the child goes last among its new siblings.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        /// <summary>
        /// For a root, the index here is always 0 and SetSiblingIndex does nothing, whereas Unity
        /// orders root objects too.
        /// </summary>
        public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(Math.Clamp(index, 0, parentTransform.children.Count), this);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// The rect is a writable field here, unlike Unity's read-only rect, which is computed from
        /// anchors and size.
        /// </summary>
        public Rect rect;

        /// <summary>
        /// This is simply the local x and y, unlike Unity, which measures from the anchors.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
    }

    /// <summary>Kept as given, unnormalised too; Euler and * follow Unity's conventions.</summary>
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        /// <summary>Degrees about z, then x, then y.</summary>
        public static Quaternion Euler(float x, float y, float z) => Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);

        private static Quaternion Axis(float degrees, float ax, float ay, float az)
        {
            float s = (float)Math.Sin(degrees * Math.PI / 360);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(degrees * Math.PI / 360));
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color white => new Color(1, 1, 1);
        /// <summary>
        /// Unity prints three decimals, as in "RGBA(0.000, 0.000, 0.000, 1.000)". This stub prints
        /// "RGBA(0, 0, 0, 1)".
        /// </summary>
        public override string ToString() => $"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})";
    }

    public static class Random
    {
        /// <summary>
        /// This uses System.Random, so a given seed gives a different sequence than Unity's
        /// generator.
        /// </summary>
        private static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        /// <summary>The maximum is excluded.</summary>
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    /// <summary>Art is a blank placeholder: a sprite is only its name.</summary>
    public class Sprite : Object { }

    public class AudioSource : Component
    {
        public float volume = 1;
    }

    public static class Application
    {
        /// <summary>
        /// Only a flag is set here. Host.RunUntilIdle and Main stop when it is set, whereas Unity
        /// closes the player.
        /// </summary>
        public static void Quit() => Host.quit = true;
    }

    /// <summary>
    /// Stand-in only, not a Unity type: the engine's player loop for the host program. Each Step is
    /// one frame of FrameMs simulated milliseconds: a pending scene load, Start, Update, the
    /// coroutines that are due, the tweens, then the objects destroyed during the frame.
    /// </summary>
    public static class Host
    {
        public const int FrameMs = 10;
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        public static readonly List<Exception> errors = new List<Exception>();
        internal static bool loading, quit;
        private static string pendingScene;

        public static long Now { get; private set; }
        public static string SceneName { get; private set; }
        public static bool HasQuit => quit;

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public long wake;
        }

        /// <summary>Ends the last run as leaving play mode would: every object is destroyed.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) Kill(g);
            routines.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            Vibration.buzzes.Clear();
            errors.Clear();
            Now = 0;
            quit = false;
            pendingScene = SceneName = null;
        }

        /// <summary>Stand-in for a prefab asset: kept out of the scene, only cloned.</summary>
        public static GameObject MakePrefab(GameObject template)
        {
            template.prefab = true;
            return template;
        }

        /// <summary>The objects on screen, roots in order of creation.</summary>
        public static IEnumerable<GameObject> Roots() => objects.Where(g => g.inScene && g.transform.parent == null);

        internal static void LoadScene(string sceneName) => pendingScene = sceneName;

        public static bool Busy => pendingScene != null || routines.Count > 0 || DG.Tweening.DOTween.tweens.Count > 0 ||
            doomed.Count > 0 || behaviours.Any(b => !b.started && b.gameObject.inScene && b.gameObject.activeInHierarchy);

        /// <summary>Runs frames until nothing is pending or the game has quit; at least one frame.</summary>
        public static void RunUntilIdle()
        {
            do Step(); while (Busy && !quit);
        }

        public static void Step()
        {
            if (pendingScene != null) Load();
            Now += FrameMs;
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started && b.gameObject.inScene && b.gameObject.activeInHierarchy).ToList())
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && b.gameObject.activeInHierarchy).ToList()) Send(b, "Update");
            foreach (Routine r in routines.ToList())
            {
                if (r.wake <= Now)
                {
                    routines.Remove(r);
                    Run(r);
                }
            }
            DG.Tweening.DOTween.Step(Now);
            foreach (GameObject g in doomed.ToList()) Kill(g);
            doomed.Clear();
        }

        /// <summary>Replaces every object not kept by DontDestroyOnLoad with the named scene.</summary>
        private static void Load()
        {
            string sceneName = pendingScene;
            pendingScene = null;
            foreach (GameObject g in Roots().Where(g => !g.kept).ToList()) Kill(g);
            foreach (GameObject g in objects.Where(g => g.prefab).ToList()) Kill(g);
            loading = true;
            scenes[sceneName]();
            loading = false;
            SceneName = sceneName;
            foreach (MonoBehaviour b in behaviours.Where(b => b.gameObject.inScene && !b.awake).ToList()) Awake(b);
        }

        internal static void Attach(GameObject g, Component component)
        {
            component.gameObject = g;
            g.components.Add(component);
            if (component is MonoBehaviour behaviour) behaviours.Add(behaviour);
        }

        internal static void Awake(MonoBehaviour b)
        {
            b.awake = true;
            Send(b, "Awake");
        }

        private static void Send(MonoBehaviour b, string message)
        {
            if (b.destroyed) return;
            (Type, string) key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            }
            if (method != null) Guard(() => method.Invoke(b, null));
        }

        /// <summary>As Unity's console does, an exception in a script is logged and the frame goes on.</summary>
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                errors.Add(e is TargetInvocationException wrapped ? wrapped.InnerException : e);
            }
        }

        /// <summary>Runs the coroutine to its next yield; it stops with its behaviour's object.</summary>
        internal static void Run(Routine r)
        {
            bool more = false;
            if (!r.owner.destroyed) Guard(() => more = r.body.MoveNext());
            if (!more) return;
            r.wake = Now + (r.body.Current is WaitForSeconds wait ? (long)Math.Round(wait.seconds * 1000) : 0);
            routines.Add(r);
        }

        internal static void Kill(GameObject g)
        {
            if (g.destroyed) return;
            while (g.transform.childCount > 0) Kill(g.transform.GetChild(0).gameObject);
            g.transform.SetParent(null);
            g.destroyed = g.transform.destroyed = true;
            foreach (Component c in g.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b) behaviours.Remove(b);
            }
            objects.Remove(g);
        }

        /// <summary>
        /// Copies the hierarchy with its components; a reference inside it is pointed at the copy's
        /// own part. The copy's behaviours wake at once.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent, Vector3 position, Quaternion rotation, bool worldPosition)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, null, copies);
            clone.name = original.name + "(Clone)";
            foreach (Component c in copies.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object copy)) f.SetValue(c, copy);
                    }
                }
            }
            clone.transform.SetParent(parent);
            if (worldPosition) clone.transform.position = position;
            else clone.transform.localPosition = position;
            clone.transform.rotation = rotation;
            if (clone.inScene)
            {
                foreach (MonoBehaviour b in copies.Values.OfType<MonoBehaviour>().ToList()) Awake(b);
            }
            return clone;
        }

        private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            Transform from = original.transform;
            GameObject copy = new GameObject(original.name, from is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.transform.SetParent(parent);
            copy.tag = original.tag;
            copy.active = original.active;
            copy.transform.localPosition = from.localPosition;
            copy.transform.localScale = from.localScale;
            copy.transform.rotation = from.rotation;
            if (from is RectTransform rect) ((RectTransform)copy.transform).rect = rect.rect;
            copies[original] = copy;
            copies[from] = copy.transform;
            foreach (Component c in original.components)
            {
                Component component = c.Copy();
                if (component is MonoBehaviour b) b.awake = b.started = false;
                Attach(copy, component);
                copies[c] = component;
            }
            for (int i = 0; i < from.childCount; i++) Copy(from.GetChild(i).gameObject, copy.transform, copies);
            return copy;
        }
    }
}
