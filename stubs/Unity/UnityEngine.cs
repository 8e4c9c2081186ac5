// Stand-in for the Unity engine (UnityEngine), which can't be had here: only the members that src/, host/ and the
// tests call. Engine is the stand-in's own part, the player: it starts a scene and lets simulated time pass.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // A deep copy of a GameObject with its children and components, named as Unity names it.
        public static GameObject Instantiate(GameObject original)
        {
            // Components are shallow copies, so their references still point at the originals (a
            // cloned Button shares onClick), and the clone's behaviours get no Awake, Start or
            // Update, unlike Unity, which remaps references and runs them.
            return original.Copy(original.name + "(Clone)");
        }

        // Deferred to the end of the frame, as in Unity.
        public static void Destroy(GameObject obj)
        {
            // An active object is only unparented at frame end, and its behaviours keep getting
            // Update, unlike Unity, where destroyed objects stop and compare equal to null.
            Engine.destroyed.Add(obj);
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        private bool active = true;

        // Every object here is a UI object: its transform is a RectTransform.
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<RectTransform>();
        }

        private GameObject() { }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            // Runs no OnEnable or OnDisable, as Unity would.
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // A behaviour added after Engine.Load never gets Awake, Start or Update, unlike Unity.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        internal IEnumerable<Component> Components { get { return components; } }

        internal GameObject Copy(string copyName)
        {
            GameObject copy = new GameObject { name = copyName, active = active };
            foreach (Component component in components)
            {
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.children = new List<Transform>();
            copy.transform.parent = null;
            foreach (Transform child in transform)
            {
                child.gameObject.Copy(child.name).transform.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; internal set; }
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localPosition;
        public Quaternion localRotation;

        public void SetParent(Transform newParent)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }

        // A child by its path of names, "a/b".
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found.children.Find(child => child.name == part);
                if (found == null)
                {
                    return null;
                }
            }
            return found;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            coroutine.done = true;
        }
    }

    public class Coroutine
    {
        private readonly IEnumerator routine;
        private long resumeAt;
        private int frame;
        internal bool done;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        /// <summary>
        /// Keeps running when its object is deactivated, unlike Unity, which stops a deactivated
        /// object's coroutines.
        /// </summary>
        internal bool Due { get { return !done && Engine.frameCount > frame && Engine.time >= resumeAt; } }

        // Runs the routine up to its next yield.
        internal void Step()
        {
            try
            {
                done = !routine.MoveNext();
                frame = Engine.frameCount;
                // Any other yielded value, a nested IEnumerator or Coroutine included, resumes on
                // the next frame, where Unity would wait for that routine to finish.
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                resumeAt = Engine.time + (wait == null ? 0 : wait.ms);
            }
            catch (Exception e)
            {
                Engine.Log(e);
                done = true;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly long ms;

        public WaitForSeconds(float seconds)
        {
            ms = (long)Math.Round(seconds * 1000);
        }
    }

    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float seconds) : base(seconds) { }
    }

    // The player: starts a scene, then runs it frame by frame in simulated time.
    public static class Engine
    {
        private const int frameMs = 20;
        internal static long time;
        internal static int frameCount;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        // Starts the player afresh on this scene: prefs read again, sound on, then Awake on every behaviour, then Start.
        public static void Load(GameObject scene)
        {
            coroutines.Clear();
            destroyed.Clear();
            behaviours.Clear();
            Input.down.Clear();
            PlayerPrefs.data = null;
            AudioListener.volume = 1;
            Collect(scene.transform);
            behaviours.ForEach(behaviour => Call(behaviour, "Awake"));
            behaviours.ForEach(behaviour => Call(behaviour, "Start"));
        }

        // Lets the seconds pass, frame by frame.
        public static void Run(float seconds)
        {
            for (long end = time + (long)Math.Round(seconds * 1000); time < end;)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            time += frameMs;
            frameCount++;
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.Due)
                {
                    coroutine.Step();
                }
            }
            coroutines.RemoveAll(coroutine => coroutine.done);
            destroyed.ForEach(obj => obj.transform.SetParent(null));
            destroyed.Clear();
            Input.down.Clear();
        }

        internal static void Log(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
        }

        private static void Collect(Transform parent)
        {
            foreach (Component component in parent.gameObject.Components)
            {
                if (component is MonoBehaviour behaviour)
                {
                    behaviours.Add(behaviour);
                }
            }
            foreach (Transform child in parent)
            {
                Collect(child);
            }
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            try
            {
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
            }
        }
    }

    // Kept in a file whose path is a setting here.
    public static class PlayerPrefs
    {
        private static string file = "playerprefs.json";
        internal static Dictionary<string, string> data;

        public static string path
        {
            get { return file; }
            set { file = value; data = null; }
        }

        private static Dictionary<string, string> Data
        {
            get
            {
                if (data == null)
                {
                    data = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return data;
            }
        }

        public static string GetString(string key)
        {
            return Data.TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Data[key] = value;
        }

        public static int GetInt(string key)
        {
            // Reads whatever string is stored, so SetString("k", "5") followed by GetInt("k")
            // gives 5, where Unity keeps the types apart and returns 0.
            return int.TryParse(GetString(key), out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        /// <summary>
        /// Nothing else writes the file, unlike Unity, which also saves on quit.
        /// </summary>
        public static void Save()
        {
            File.WriteAllText(path, JsonSerializer.Serialize(Data));
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        private static NetworkReachability? reachability;

        // From the machine's network interfaces, unless set.
        public static NetworkReachability internetReachability
        {
            get { return reachability ?? (NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable); }
            // Unity's property has no setter; here it can be forced.
            set { reachability = value; }
        }

        /// <summary>
        /// Fixed, unlike Unity, which returns the project's version setting.
        /// </summary>
        public static string version { get { return "1.0"; } }

        // The host ends on it.
        public static event Action quitting;

        public static void Quit()
        {
            // Only raises quitting; the process goes on, unlike Unity, which then exits the
            // player.
            quitting?.Invoke();
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public enum KeyCode
    {
        Escape,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        // The host presses a key: it is down for the next frame.
        public static void Press(KeyCode key)
        {
            down.Add(key);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying;

        public void Play()
        {
            // Only sets the flag, and nothing clears it, while Unity's isPlaying turns false when
            // a non-looping clip ends.
            isPlaying = true;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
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
}
