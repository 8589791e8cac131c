// Stand-in for the Unity engine (with SceneManagement and UI): only the members that the scripts, the example and
// the tests call. Engine, Input.SetAxis and Input.SetKey are the host's own: scenes, frames, mouse and keyboard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// True for any object that is not null; Unity also gives false for an object that has been
        /// destroyed.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null;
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
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
    }

    public class GameObject : Object
    {
        internal static List<GameObject> Scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public string name;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Scene.Add(this);
        }

        /// <summary>
        /// Nothing is sent as the component is added: Awake and OnEnable are never called here,
        /// unlike Unity, which calls them at once on an active object; Start waits for the next
        /// Engine.Step.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => activeSelf = value;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => Engine.Advance(routine);
    }

    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
        public bool isTrigger;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class SpriteRenderer : Renderer { }

    public class Animator : Component { }

    public class Material : Object
    {
        private Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
        public void SetMatrix(string name, Matrix4x4 value) => matrices[name] = value;
        public Matrix4x4 GetMatrix(string name) => matrices.GetValueOrDefault(name);
    }

    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static bool isPlaying { get; private set; } = true;
        /// <summary>
        /// Only clears isPlaying, which the example's loops check; Unity's Quit ends the player and
        /// is ignored in the editor.
        /// </summary>
        public static void Quit() => isPlaying = false;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public enum KeyCode { Space = 32 }

    public static class Input
    {
        private static Dictionary<string, float> axes = new Dictionary<string, float>();
        private static HashSet<KeyCode> held = new HashSet<KeyCode>();
        /// <summary>
        /// An axis that was never set gives 0 here, unlike Unity, which throws for an axis name not
        /// set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static void SetKey(KeyCode key, bool down) => _ = down ? held.Add(key) : held.Remove(key);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        public static Vector3 ClampMagnitude(Vector3 vector, float maxLength) => vector.magnitude > maxLength ? vector * (maxLength / vector.magnitude) : vector;
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity => new Quaternion { w = 1 };
    }

    public struct Matrix4x4
    {
        // System.Numerics multiplies row vectors, so its matrix is the transpose of the engine's.
        private N.Matrix4x4 m;
        public float this[int row, int column] => m[column, row];

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4
        {
            m = N.Matrix4x4.CreateScale(s.x, s.y, s.z) * N.Matrix4x4.CreateFromQuaternion(new N.Quaternion(q.x, q.y, q.z, q.w)) * N.Matrix4x4.CreateTranslation(pos.x, pos.y, pos.z)
        };

        public static Matrix4x4 Inverse(Matrix4x4 matrix)
        {
            N.Matrix4x4.Invert(matrix.m, out N.Matrix4x4 inverse);
            return new Matrix4x4 { m = inverse };
        }
    }

    public struct Color
    {
        public float r, g, b, a;
    }

    // Builder makes the scene of a build index; Step runs a frame: Start once, Update, triggers, coroutines, a load.
    public static class Engine
    {
        // Each running coroutine with the seconds it still waits.
        private static Dictionary<IEnumerator, float> routines = new Dictionary<IEnumerator, float>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static int pending = -1;
        public static Action<int> Builder;
        public static int Scene { get; private set; } = -1;

        public static void Load(int buildIndex)
        {
            GameObject.Scene.Clear();
            routines.Clear();
            touching.Clear();
            pending = -1;
            Scene = buildIndex;
            Builder?.Invoke(buildIndex);
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<IEnumerator> running = routines.Keys.ToList();
            List<GameObject> live = GameObject.Scene.Where(o => o.activeSelf).ToList();
            List<MonoBehaviour> behaviours = live.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours)
                Send(b, "Update");

            List<Collider> colliders = live.SelectMany(o => o.components.OfType<Collider>()).ToList();
            // Trigger messages come after Update and go only to the trigger's own behaviours, with
            // no Rigidbody needed; Unity sends them before Update, to both objects, and only when
            // one of them has a Rigidbody.
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
            {
                foreach (Collider other in colliders.Where(c => !c.isTrigger))
                {
                    bool was = touching.Remove((trigger, other)), now = Overlap(trigger, other);
                    if (now)
                        touching.Add((trigger, other));
                    string message = now ? (was ? "OnTriggerStay" : "OnTriggerEnter") : (was ? "OnTriggerExit" : null);
                    if (message != null)
                        foreach (MonoBehaviour b in trigger.gameObject.components.OfType<MonoBehaviour>())
                            Send(b, message, other);
                }
            }

            foreach (IEnumerator r in running)
                if ((routines[r] -= deltaTime) <= 0)
                    Advance(r);
            if (pending >= 0)
                Load(pending);
        }

        internal static void Advance(IEnumerator r)
        {
            if (r.MoveNext())
                routines[r] = r.Current is WaitForSeconds w ? w.seconds : 0;
            else
                routines.Remove(r);
        }

        private static bool Overlap(Collider a, Collider b)
        {
            Vector3 p = a.transform.position, q = b.transform.position, s = a.size + b.size;
            return Math.Abs(p.x - q.x) * 2 < s.x && Math.Abs(p.y - q.y) * 2 < s.y && Math.Abs(p.z - q.z) * 2 < s.z;
        }

        private static void Send(MonoBehaviour b, string message, params object[] args) =>
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = new Color { r = 1, g = 1, b = 1, a = 1 };
    }
}
