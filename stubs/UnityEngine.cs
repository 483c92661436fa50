// Stand-in for the Unity engine, written from what the scripts in src/ call, so that they build and run
// outside Unity. Engine plays the player loop for a host program; it is no physics engine and no
// renderer: the screen, the speaker and the browser are printed or recorded as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed object does not compare equal to null in this stub, unlike Unity, which
    /// overloads == so that destroyed objects test as null.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        // Carried out at the end of the frame, as in Unity.
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);

        /// <summary>
        /// Only a GameObject is accepted here; a component throws InvalidCastException, unlike
        /// Unity, which keeps that component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        // Copies the object with its components and children; references inside the copied hierarchy
        // point at the copies, as Unity's do.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy((GameObject)original, map);
            copy.name += "(Clone)";
            // The clone is always made active here, unlike Unity, where a clone keeps the
            // original's active state.
            copy.SetActive(true);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component component in map.Values.OfType<Component>())
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    if (field.GetValue(component) is Object target && map.TryGetValue(target, out Object mapped))
                        field.SetValue(component, mapped);
            foreach (MonoBehaviour behaviour in map.Values.OfType<MonoBehaviour>())
                if (behaviour.gameObject.activeInHierarchy)
                    Engine.Awake(behaviour);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components)
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        public string tag;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public Renderer renderer => gameObject.GetComponent<Renderer>();
        public Rigidbody rigidbody => gameObject.rigidbody;
        public Collider collider => gameObject.GetComponent<Collider>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public void StartCoroutine_Auto(IEnumerator routine) => Engine.Resume(this, routine);
    }

    public class Transform : Component
    {
        /// <summary>
        /// This is a plain field, so moving a parent leaves its children where they are, unlike
        /// Unity, where position is in world space and children follow.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            // Setting null throws here, unlike Unity, where null detaches the transform; the old
            // parent also keeps this transform in its children list.
            set { parentTransform = value; value.children.Add(this); }
        }

        public void Rotate(Vector3 eulers) => rotation = Quaternion.Euler(rotation.eulerAngles + eulers);
        /// <summary>
        /// Only direct children are searched, by exact name, unlike Unity, which also accepts a
        /// slash-separated path.
        /// </summary>
        public Transform Find(string name) => children.Find(c => c.gameObject.name == name);
    }

    public class Renderer : Component { public Material material; }
    public class Material : Object { public Texture2D mainTexture; }
    public class Texture2D : Object { }
    public class Font : Object { }
    public class Collider : Component { }
    public class Collision { public GameObject gameObject { get; internal set; } }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Velocity never moves the transform in this stub, unlike Unity, where each physics step
        /// moves the body by it.
        /// </summary>
        public Vector3 velocity;
        public bool isKinematic, useGravity = true;
        public float mass = 1;
        internal Vector3 force;

        public void AddForce(Vector3 force) => this.force += force;
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; Console.WriteLine("sound: " + gameObject.name + " plays"); }
        public void Stop() { isPlaying = false; Console.WriteLine("sound: " + gameObject.name + " stops"); }
    }

    public record struct Vector2(float x, float y);

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => default;
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 0 ? this / magnitude : zero;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    // Keeps the Euler angles, each in [0, 360), rather than a real quaternion.
    public record struct Quaternion(Vector3 eulerAngles)
    {
        public static Quaternion Euler(Vector3 euler) => new Quaternion(new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)));
        static float Wrap(float angle) => (angle % 360 + 360) % 360;
    }

    public record struct Rect(float x, float y, float width, float height)
    {
        public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
        public override string ToString() => $"({x}, {y}, {width}, {height})";
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Abs(float f) => Math.Abs(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float value => (float)random.NextDouble();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
        public Font font;
    }

    // Records what each OnGUI pass draws in Engine.screen.
    public static class GUI
    {
        public static Color color = Color.white;

        public static void DrawTexture(Rect position, Texture2D image) =>
            Engine.screen.Add(image.name + " " + position + (color.a < 1 ? " alpha " + color.a : ""));

        public static void Label(Rect position, string text, GUIStyle style) => Engine.screen.Add("\"" + text + "\" " + position);
    }

    public enum TouchPhase { Began, Stationary, Ended }
    public enum KeyCode { Escape, Menu }
    public record struct Touch(TouchPhase phase, Vector2 position);

    // The host sets the touches and the key for one frame through Engine.Frame.
    public static class Input
    {
        internal static Touch[] touches = new Touch[0];
        internal static KeyCode? key;

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode code) => key == code;
    }

    public static class Screen
    {
        /// <summary>
        /// These are writable here, unlike Unity, where Screen.width and Screen.height are
        /// read-only.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        public static void LoadLevel(string name) => Engine.pendingScene = name;
        public static void OpenURL(string url) => Console.WriteLine("open " + url);
        public static void Quit() { Console.WriteLine("quit"); Engine.quit = true; }
    }

    // Ints kept in a small file in the working folder, one "key value" a line.
    public static class PlayerPrefs
    {
        public const string file = "playerprefs.txt";

        static Dictionary<string, int> Read() => File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split(' ')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Read().TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + " " + p.Value));
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // The player loop. The host registers the scenes, then calls Frame once a frame.
    public static class Engine
    {
        public const float step = 0.02f;
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, int wake)> routines = new List<(MonoBehaviour, IEnumerator, int)>();
        static (string name, Action build)[] scenes;
        internal static string pendingScene;
        static int frame;

        public static bool quit;
        // What the last frame's OnGUI pass drew.
        public static readonly List<string> screen = new List<string>();
        // Collisions the host reports; the next physics step stops each body and tells its scripts.
        public static readonly List<(Rigidbody body, GameObject other)> collisions = new List<(Rigidbody, GameObject)>();

        // Registers the scenes, their index the order given, and loads the first with nothing kept.
        public static void Boot(params (string name, Action build)[] sceneList)
        {
            scenes = sceneList;
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            collisions.Clear();
            quit = false;
            Load(scenes[0].name);
        }

        public static void Frame(KeyCode? key = null, params Touch[] touches)
        {
            frame++;
            Input.key = key;
            Input.touches = touches;
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
                if (!behaviour.awake)
                    Awake(behaviour);
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            Send("FixedUpdate");
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (!body.isKinematic)
                    body.velocity += (body.force / body.mass + (body.useGravity ? gravity : Vector3.zero)) * step;
                body.force = Vector3.zero;
            }
            foreach ((Rigidbody body, GameObject other) in collisions)
                if (!body.destroyed)
                {
                    body.velocity = Vector3.zero;
                    foreach (MonoBehaviour behaviour in body.gameObject.components.OfType<MonoBehaviour>().ToList())
                        Send(behaviour, "OnCollisionEnter", new Collision { gameObject = other });
                }
            collisions.Clear();
            Send("Update");
            foreach (var due in routines.Where(r => r.wake <= frame).ToList())
            {
                routines.Remove(due);
                if (!due.owner.destroyed)
                    Resume(due.owner, due.routine);
            }
            screen.Clear();
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started))
            {
                GUI.color = Color.white;
                Send(behaviour, "OnGUI");
            }
            doomed.ForEach(Kill);
            doomed.Clear();
            if (pendingScene != null)
                Load(pendingScene);
            Input.key = null;
            Input.touches = new Touch[0];
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            behaviour.awake = true;
            Send(behaviour, "Awake");
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                int frames = routine.Current is WaitForSeconds wait ? (int)Math.Round(wait.seconds / step) : 1;
                routines.Add((owner, routine, frame + frames));
            }
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
                if (behaviour.started)
                    Send(behaviour, message);
        }

        /// <summary>
        /// Only public methods are found, so a private Awake, Start, Update or OnGUI never runs
        /// here, unlike Unity, which calls them at any access level.
        /// </summary>
        static void Send(MonoBehaviour behaviour, string message, params object[] args) =>
            behaviour.GetType().GetMethod(message)?.Invoke(behaviour, args);

        static void Kill(Object obj)
        {
            obj.destroyed = true;
            if (obj is Component component)
                component.gameObject.components.Remove(component);
            if (obj is GameObject gameObject)
            {
                objects.Remove(gameObject);
                gameObject.components.ForEach(c => c.destroyed = true);
                foreach (Transform child in gameObject.transform.children)
                    Kill(child.gameObject);
            }
        }

        static void Load(string name)
        {
            pendingScene = null;
            foreach (GameObject gameObject in objects.Where(o => o.transform.parent == null && !o.kept).ToList())
                Kill(gameObject);
            Application.loadedLevel = Array.FindIndex(scenes, s => s.name == name);
            scenes[Application.loadedLevel].build();
            Console.WriteLine("scene " + name + " loaded");
        }
    }
}
