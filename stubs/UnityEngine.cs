// Stand-in for the Unity engine (UnityEngine), which cannot be had here: the members that src/ calls and
// what the host's part in example/ needs, with plain rules in place of the renderer, physics and input
// devices. Engine is not the engine's own type: it holds the loaded objects, builds scenes and steps frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.loaded.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> m_components = new List<Component>();
        private bool m_active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.loaded.Add(this);
        }

        public bool activeSelf => m_active;

        public bool activeInHierarchy => m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            m_active = value;
            Engine.Wake(this);
        }

        public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Nothing is sent when a component is added here; Awake and OnEnable wait for the next
            // SetActive, Load or Step, while Unity calls Awake and OnEnable at once when the
            // object is active.
            T component = new T { gameObject = this, name = name };
            m_components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        internal bool m_awake;
        internal bool m_enabled;
        internal bool m_started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// Calls the script's method of that name, private or not, as the engine sends its messages.
        /// </summary>
        internal void Send(string message, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class MonoBehaviour : Component
    {
    }

    /// <summary>
    /// Local values are kept, so a child keeps its place relative to its parent. Scale is not inherited.
    /// </summary>
    public class Transform : Component
    {
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        private Vector3 m_localPosition;
        private Transform m_parent;
        private readonly List<Transform> m_children = new List<Transform>();

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                // The local position and rotation are kept, so the child's world place moves with
                // the new parent; Unity's parent setter keeps the world place and changes the
                // local values instead.
                m_parent?.m_children.Remove(this);
                m_parent = value;
                m_parent?.m_children.Add(this);
            }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.position + m_parent.rotation * m_localPosition; }
            set { m_localPosition = m_parent == null ? value : m_parent.rotation.inverse * (value - m_parent.position); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent == null ? value : m_parent.rotation.inverse * value; }
        }

        public int childCount => m_children.Count;

        public Transform GetChild(int index) => m_children[index];

        /// <summary>
        /// Only a direct child whose name matches exactly is found here; Unity's Transform.Find
        /// also takes a path such as "Cylinder/LongTorch".
        /// </summary>
        public Transform Find(string childName) => m_children.Find(child => child.name == childName);

        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

        public Vector3 InverseTransformDirection(Vector3 direction) => rotation.inverse * direction;

        /// <summary>
        /// Scale is ignored here; Unity's InverseTransformPoint also undoes the transform's scale.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 point) => rotation.inverse * (point - position);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);

        public Vector3 normalized
        {
            get
            {
                // Only an exactly zero length gives zero here; Unity gives zero for any length up
                // to 1e-5.
                float length = Numerics.Length();
                return length == 0f ? zero : this / length;
            }
        }

        internal N.Vector3 Numerics => new N.Vector3(x, y, z);

        internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

        public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a.Numerics, b.Numerics);

        public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal)
        {
            N.Vector3 normal = planeNormal.Numerics;
            return vector - From(normal * N.Vector3.Dot(vector.Numerics, normal) / normal.LengthSquared());
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.Numerics + b.Numerics);
        public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.Numerics - b.Numerics);
        public static Vector3 operator *(Vector3 a, float d) => From(a.Numerics * d);
        public static Vector3 operator /(Vector3 a, float d) => From(a.Numerics / d);

        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
    }

    public struct Quaternion
    {
        internal N.Quaternion m_value;

        internal static Quaternion identity => new Quaternion { m_value = N.Quaternion.Identity };

        internal Quaternion inverse => new Quaternion { m_value = N.Quaternion.Inverse(m_value) };

        /// <summary>
        /// Degrees; z, then x, then y are applied.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            const float toRadians = MathF.PI / 180f;
            return new Quaternion { m_value = N.Quaternion.CreateFromYawPitchRoll(y * toRadians, x * toRadians, z * toRadians) };
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        /// <summary>
        /// The yaw and pitch that turn +z onto forward; upwards is taken as Vector3.up, which its one caller passes.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 direction = forward.normalized;
            if (direction.Numerics == N.Vector3.Zero)
            {
                return identity;
            }
            return Euler(-MathF.Asin(direction.y) * Mathf.Rad2Deg, Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg, 0f);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { m_value = a.m_value * b.m_value };

        public static Vector3 operator *(Quaternion rotation, Vector3 point) => Vector3.From(N.Vector3.Transform(point.Numerics, rotation.m_value));
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color white => new Color(1f, 1f, 1f, 1f);

        /// <summary>
        /// t is clamped to 0..1; at 1 the result is exactly b.
        /// </summary>
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(a.r * (1f - t) + b.r * t, a.g * (1f - t) + b.g * t, a.b * (1f - t) + b.b * t, a.a * (1f - t) + b.a * t);
        }

        /// <summary>
        /// Exact channel by channel here; Unity compares colours as Vector4 values, which lets a
        /// very small difference count as equal.
        /// </summary>
        public static bool operator ==(Color lhs, Color rhs) => lhs.r == rhs.r && lhs.g == rhs.g && lhs.b == rhs.b && lhs.a == rhs.a;
        public static bool operator !=(Color lhs, Color rhs) => !(lhs == rhs);
        public override bool Equals(object other) => other is Color color && this == color;
        public override int GetHashCode() => (r, g, b, a).GetHashCode();

        public override string ToString() => FormattableString.Invariant($"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})");
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180f / MathF.PI;
        public const float Infinity = float.PositiveInfinity;

        public static float Atan2(float y, float x) => MathF.Atan2(y, x);

        public static float Floor(float f) => MathF.Floor(f);

        /// <summary>
        /// Smooth noise in 0..1: hashed values on the whole-number grid, blended with smoothstep between them.
        /// </summary>
        public static float PerlinNoise(float x, float y)
        {
            // Hashed value noise, not Unity's gradient Perlin noise, so the same input gives other
            // numbers than the engine does.
            int cellX = (int)MathF.Floor(x);
            int cellY = (int)MathF.Floor(y);
            float u = x - cellX;
            float v = y - cellY;
            u = u * u * (3f - 2f * u);
            v = v * v * (3f - 2f * v);
            float bottom = Hash(cellX, cellY) * (1f - u) + Hash(cellX + 1, cellY) * u;
            float top = Hash(cellX, cellY + 1) * (1f - u) + Hash(cellX + 1, cellY + 1) * u;
            return bottom * (1f - v) + top * v;
        }

        private static float Hash(int x, int y)
        {
            int h = x * 374761393 + y * 668265263;
            h = (h ^ (h >> 13)) * 1274126177;
            return ((h ^ (h >> 16)) & 0xFFFF) / 65535f;
        }
    }

    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => s_random.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Input
    {
        private static Dictionary<string, float> s_axes = new Dictionary<string, float>();
        private static HashSet<string> s_held = new HashSet<string>();
        private static HashSet<string> s_heldLastFrame = new HashSet<string>();

        /// <summary>
        /// The value is returned at once and a name never set reads 0; Unity eases keyboard axes
        /// toward their value over frames and throws ArgumentException for an axis not set up in
        /// its Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => s_axes.TryGetValue(axisName, out float value) ? value : 0f;

        public static bool GetButton(string buttonName) => s_held.Contains(buttonName);

        public static bool GetButtonUp(string buttonName) => s_heldLastFrame.Contains(buttonName) && !s_held.Contains(buttonName);

        /// <summary>
        /// For the host: what is held from now on; axes not named rest at 0.
        /// </summary>
        public static void Set(Dictionary<string, float> axes, IEnumerable<string> buttons)
        {
            s_axes = axes;
            s_held = new HashSet<string>(buttons);
        }

        internal static void EndFrame()
        {
            s_heldLastFrame = new HashSet<string>(s_held);
        }
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

        public void SetBool(string parameter, bool value) => m_bools[parameter] = value;

        public bool GetBool(string parameter) => m_bools.TryGetValue(parameter, out bool value) && value;
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        private Material m_material;

        /// <summary>
        /// This renderer's own instance.
        /// </summary>
        public Material material => m_material ??= new Material();
    }

    /// <summary>
    /// A sphere around the object's position; see Engine for its trigger messages.
    /// </summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    public class Camera : Component
    {
        public static Camera main => Engine.loaded.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }

    /// <summary>
    /// The host's side of the engine: the loaded objects, the scene builders by name (a build index is a
    /// name such as "1"), scene loading and the frame step.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> loaded = new List<GameObject>();
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string scene { get; private set; }
        internal static string s_pendingScene;
        private static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Unloads every object (OnDisable), builds the named scene, then wakes it (Awake, OnEnable).
        /// </summary>
        public static void Load(string name)
        {
            s_pendingScene = null;
            List<GameObject> old = loaded.ToList();
            loaded.Clear();
            s_touching.Clear();
            foreach (Component component in old.SelectMany(o => o.m_components).Where(c => c.m_enabled))
            {
                component.m_enabled = false;
                // Only OnDisable is sent to the unloaded scripts; Unity also sends OnDestroy when
                // a scene is unloaded.
                component.Send("OnDisable");
            }
            scene = name;
            scenes[name]();
            WakeAll();
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            WakeAll();
            foreach (Component component in Enabled().Where(c => !c.m_started))
            {
                component.m_started = true;
                component.Send("Start");
            }
            // No FixedUpdate or LateUpdate is sent here; Unity runs FixedUpdate at its fixed time
            // step and LateUpdate after every Update of the frame.
            foreach (Component component in Enabled())
            {
                if (component.m_enabled && component.m_started)
                {
                    component.Send("Update");
                }
            }
            Triggers();
            Input.EndFrame();
            if (s_pendingScene != null)
            {
                Load(s_pendingScene);
            }
        }

        /// <summary>
        /// Awake once when first active, OnEnable each time it becomes active, OnDisable when it stops being so.
        /// </summary>
        internal static void Wake(GameObject gameObject)
        {
            if (!loaded.Contains(gameObject))
            {
                return;
            }
            bool active = gameObject.activeInHierarchy;
            foreach (Component component in gameObject.m_components.ToList())
            {
                if (active && !component.m_enabled)
                {
                    component.m_enabled = true;
                    if (!component.m_awake)
                    {
                        component.m_awake = true;
                        component.Send("Awake");
                    }
                    component.Send("OnEnable");
                }
                else if (!active && component.m_enabled)
                {
                    component.m_enabled = false;
                    component.Send("OnDisable");
                }
            }
            for (int i = 0; i < gameObject.transform.childCount; i++)
            {
                Wake(gameObject.transform.GetChild(i).gameObject);
            }
        }

        private static void WakeAll()
        {
            foreach (GameObject gameObject in loaded.Where(o => o.transform.parent == null).ToList())
            {
                Wake(gameObject);
            }
        }

        private static List<Component> Enabled() => loaded.SelectMany(o => o.m_components).Where(c => c.m_enabled).ToList();

        /// <summary>
        /// Two active colliders whose spheres overlap: OnTriggerEnter to the scripts on each one's object, then
        /// OnTriggerExit once they no longer overlap or one is no longer active.
        /// </summary>
        private static void Triggers()
        {
            List<Collider> colliders = loaded.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components.OfType<Collider>()).ToList();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    // Any two active colliders count, checked once a frame after Update; Unity
                    // sends trigger messages only where one collider is a trigger and one object
                    // has a Rigidbody, from its physics step.
                    if (Vector3.Distance(colliders[i].transform.position, colliders[j].transform.position) < colliders[i].radius + colliders[j].radius)
                    {
                        touching.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach ((Collider a, Collider b) in touching.Except(s_touching).ToList())
            {
                Tell(a, b, "OnTriggerEnter");
            }
            foreach ((Collider a, Collider b) in s_touching.Except(touching).ToList())
            {
                Tell(a, b, "OnTriggerExit");
            }
            s_touching = touching;
        }

        private static void Tell(Collider a, Collider b, string message)
        {
            a.gameObject.m_components.ToList().ForEach(component => component.Send(message, b));
            b.gameObject.m_components.ToList().ForEach(component => component.Send(message, a));
        }
    }
}
