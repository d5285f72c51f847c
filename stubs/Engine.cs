// Stand-in for the game engine (UnityEngine) and its standard SmoothFollow script: only the members
// that src/ and example/ call, and the frame loop (Engine) that the start drives in the engine's place.
// No rendering, audio, device input or physics beyond a ray against collider boxes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        static Quaternion Turn(float degrees, float ax, float ay, float az)
        {
            double half = degrees * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        // Turns about z, then x, then y, as the engine does.
        public static Quaternion Euler(float x, float y, float z) => Turn(y, 0, 1, 0) * Turn(x, 1, 0, 0) * Turn(z, 0, 0, 1);

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Run(routine);
    }

    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>An active object by name, or by a "Parent/Child" path.</summary>
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && IsAt(o.transform, names, names.Length - 1));
        }

        static bool IsAt(Transform t, string[] names, int i) => t != null && t.gameObject.name == names[i] && (i == 0 || IsAt(t.parent, names, i - 1));
    }

    public class Transform : Component
    {
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        // A new parent keeps the world position and rotation, as the engine's does.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform = value;
                position = p;
                rotation = r;
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        // The screen point is taken as an offset in the camera's plane; the ray goes straight ahead from it.
        public Ray ScreenPointToRay(Vector3 point) => new Ray
        {
            origin = transform.position + transform.rotation * new Vector3(point.x, point.y, 0),
            direction = transform.rotation * new Vector3(0, 0, 1)
        };
    }

    public class AudioSource : Behaviour
    {
    }

    /// <summary>A box of the given size around its object's position, along the world's axes.</summary>
    public class Collider : Component
    {
        /// <summary>
        /// Size sits on Collider itself here; in Unity the base Collider has no size, which
        /// BoxCollider adds.
        /// </summary>
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>The nearest active collider whose box the ray passes through within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            float nearest = maxDistance;
            foreach (Collider c in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()))
            {
                Vector3 p = c.transform.position;
                // A ray that starts inside a box hits it at distance 0 here, unlike Unity, where
                // Physics.Raycast does not detect colliders that contain the ray's origin.
                float near = 0, far = nearest;
                if (Slab(ray.origin.x, ray.direction.x, p.x, c.size.x, ref near, ref far)
                    && Slab(ray.origin.y, ray.direction.y, p.y, c.size.y, ref near, ref far)
                    && Slab(ray.origin.z, ray.direction.z, p.z, c.size.z, ref near, ref far))
                {
                    nearest = near;
                    hit.collider = c;
                }
            }
            return hit.collider != null;
        }

        static bool Slab(float origin, float direction, float center, float size, ref float near, ref float far)
        {
            float low = center - size / 2 - origin, high = center + size / 2 - origin;
            if (Math.Abs(direction) < 1e-6f)
            {
                return low <= 0 && high >= 0;
            }
            near = Math.Max(near, Math.Min(low / direction, high / direction));
            far = Math.Min(far, Math.Max(low / direction, high / direction));
            return near <= far;
        }
    }

    public static class Input
    {
        /// <summary>
        /// A settable field here, so the start can place the pointer; in Unity, Input.mousePosition
        /// is read-only and comes from the device.
        /// </summary>
        public static Vector3 mousePosition;
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;

        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output with a "Debug: " prefix, where Unity writes to its console and
        /// log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine("Debug: " + message);
    }

    /// <summary>Keeps ints by key for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class Application
    {
        /// <summary>
        /// The old scene is dropped and the new one built within this call; Unity's LoadLevel
        /// completes the load on a later frame instead.
        /// </summary>
        public static void LoadLevel(string name) => Engine.Load(name);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// The engine's part that the start drives: the scenes it registers, the loaded scene's objects, its
    /// frames and its coroutines. Coroutines wait in game time, so none resumes while Time.timeScale is 0.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(IEnumerator routine, double at, int frame)> routines = new List<(IEnumerator, double, int)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static double gameTime;
        static int frame;

        public static string loadedLevel { get; private set; }

        public static void Register(string name, Action build) => scenes[name] = build;

        /// <summary>Drops the loaded scene with its behaviours and coroutines, and builds the one named.</summary>
        public static void Load(string name)
        {
            objects.Clear();
            routines.Clear();
            loadedLevel = name;
            if (scenes.TryGetValue(name, out Action build))
            {
                build();
            }
            else
            {
                Console.WriteLine("Engine: no scene named " + name + " in this code");
            }
        }

        /// <summary>One frame of the given length: Start where due, Update, coroutines, LateUpdate.</summary>
        public static void Frame(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            gameTime += Time.deltaTime;
            // Only Start, Update and LateUpdate are sent here; Unity also sends Awake, OnEnable,
            // OnDisable and other messages, which no behaviour receives in this stub.
            foreach (MonoBehaviour b in Live().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in Live().Where(b => b.started))
            {
                Call(b, "Update");
            }
            foreach (var r in routines.Where(r => r.frame < frame && r.at <= gameTime).ToList())
            {
                routines.Remove(r);
                Run(r.routine);
            }
            foreach (MonoBehaviour b in Live().Where(b => b.started))
            {
                Call(b, "LateUpdate");
            }
        }

        internal static void Run(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                // Anything yielded other than WaitForSeconds waits one frame here, unlike Unity,
                // where yielding a nested coroutine waits until it has finished.
                routines.Add((routine, gameTime + (routine.Current is WaitForSeconds w ? w.seconds : 0), frame));
            }
        }

        static IEnumerable<MonoBehaviour> Live() => objects.ToList()
            .SelectMany(o => o.components.OfType<MonoBehaviour>().ToList())
            .Where(b => b.enabled && b.gameObject.activeInHierarchy);

        static void Call(MonoBehaviour b, string method) => b.GetType()
            .GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
            ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
    }
}

/// <summary>The engine's standard camera script: while enabled, each frame it brings its camera to its target.</summary>
public class SmoothFollow : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform target;

    void LateUpdate()
    {
        if (target != null)
        {
            // The camera takes the target's exact position and rotation at once here; the standard
            // SmoothFollow keeps a set distance and height behind the target and eases toward it.
            transform.position = target.position;
            transform.rotation = target.rotation;
        }
    }
}
