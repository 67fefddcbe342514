// Stand-in for the Unity engine: only what the game's scripts and their host call, with a plain
// frame loop (Engine.Frame) in place of the player. Nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public static class Engine
    {
        internal static List<IEnumerator> coroutines = new List<IEnumerator>();
        internal static List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();

        public static void Reset()
        {
            GameObject.all.Clear(); coroutines.Clear(); invokes.Clear();
            Time.time = 0;
            SceneManagement.SceneManager.activeScene = null;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Application.openedURL = null; Application.quit = false;
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            var running = coroutines.ToList();
            var behaviours = GameObject.all.Where(g => g.active).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours.Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours) Call(b, "Update");
            foreach (var c in running)
                if (!(c.Current is AsyncOperation op && !op.isDone) && !c.MoveNext()) coroutines.Remove(c);
            foreach (var i in invokes.Where(i => i.time <= Time.time).ToList()) { invokes.Remove(i); Call(i.target, i.method); }
        }

        // Calls a method by its name, of any access, as Unity calls Start, Update and messages.
        internal static void Call(object target, string method, params object[] args)
        {
            var m = target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            m?.Invoke(target, m.GetParameters().Length == 0 ? null : args);
        }
    }

    public static class Time { public static float deltaTime = 0.02f, time; }

    public static class Debug { public static void Log(object message) { Console.WriteLine(message); } }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string identifier = "com.example.game", openedURL;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool quit;
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); openedURL = url; }
        /// <summary>
        /// Only records the call here; Unity's Quit closes the player.
        /// </summary>
        public static void Quit() { Debug.Log("Quit"); quit = true; }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions { IncludeFields = true }); }
    }

    public struct Vector2 { public float x, y; public Vector2(float x, float y) { this.x = x; this.y = y; } }

    public struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 zero = new Vector3();
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    }

    public struct Rect { public float x, y, width, height; public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; } }

    public class Object
    {
        public string name = "";
        /// <summary>
        /// Only a GameObject is removed here, and at once; Unity destroys components too, and only
        /// after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj) { GameObject.all.Remove(obj as GameObject); }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool active { get; private set; } = true;
        public Transform transform;

        public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); all.Add(this); }

        public static GameObject Find(string name) { return all.Find(g => g.active && g.name == name); }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            // Awake is never called in this stub; Unity calls it before OnEnable.
            if (active) Engine.Call(component, "OnEnable");
            return component;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            // Children are not touched here, unlike Unity, where deactivating a parent also
            // deactivates its children in the hierarchy.
            foreach (var c in components.ToList()) Engine.Call(c, value ? "OnEnable" : "OnDisable");
        }

        /// <summary>
        /// A message that no component handles is dropped silently here; Unity logs an error for it
        /// by default.
        /// </summary>
        public void SendMessage(string methodName, object value) { foreach (var c in components.ToList()) Engine.Call(c, methodName, value); }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) { if (routine.MoveNext()) Engine.coroutines.Add(routine); }
        public void Invoke(string methodName, float time) { Engine.invokes.Add((this, methodName, Time.time + time)); }
    }

    public class Transform : Component
    {
        public Vector3 position;
        float turn;
        List<Transform> children = new List<Transform>();
        /// <summary>
        /// Setting a parent only appends to that parent's children: the old parent keeps the child
        /// and there is no getter, unlike Unity.
        /// </summary>
        public Transform parent { set { value.children.Add(this); } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Only the y angle is kept; Unity rotates about all three axes.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) { turn += yAngle; }
        public Vector3 TransformDirection(Vector3 d)
        {
            double r = turn * Math.PI / 180;
            return new Vector3((float)(d.x * Math.Cos(r) + d.z * Math.Sin(r)), d.y, (float)(d.z * Math.Cos(r) - d.x * Math.Sin(r)));
        }
    }

    // The ground is the plane y = 0.
    public class CharacterController : Component
    {
        public bool isGrounded;
        public void Move(Vector3 motion)
        {
            var p = transform.position + motion;
            isGrounded = p.y <= 0;
            if (isGrounded) p.y = 0;
            transform.position = p;
        }
    }

    public class Collider : Component { }

    public class Collision { }

    public class Animator : Component
    {
        public string state;
        public Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void Play(string stateName) { state = stateName; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip, lastOneShot;
        public bool isPlaying;
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
    }

    public static class Resources
    {
        // Loads from the Resources folder beside the program; null where there is no such file.
        public static T Load<T>(string path) where T : Object, new()
        {
            var found = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*");
            return found.Length > 0 ? new T { name = path } : null;
        }
    }

    public class Texture2D : Object
    {
        public int width, height;
        // Reads the size from the frame header of a JPEG.
        internal Texture2D(byte[] data)
        {
            for (int i = 2; i + 8 < data.Length; i += 2 + (data[i + 2] << 8 | data[i + 3]))
                if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xC2) { height = data[i + 5] << 8 | data[i + 6]; width = data[i + 7] << 8 | data[i + 8]; break; }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// Rect, pivot and pixels per unit are ignored; Unity builds the sprite from them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite { texture = texture }; }
    }

    public class AsyncOperation
    {
        Task task;
        internal AsyncOperation(Task task) { this.task = task; }
        public bool isDone { get { return task.IsCompleted; } }
    }

    public class WWW
    {
        public string url;
        Networking.UnityWebRequest request;
        AsyncOperation operation;
        public WWW(string url) { this.url = url; request = Networking.UnityWebRequest.Get(url); operation = request.SendWebRequest(); }
        public bool isDone { get { return operation.isDone; } }
        public string error { get { return request.error; } }
        /// <summary>
        /// Data with no JPEG frame header gives a 0 by 0 texture here, where Unity gives a small
        /// question-mark image.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(request.downloadHandler.data ?? new byte[0]); } }
        public void Dispose() { request.Dispose(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text; }

    public class Image : Component { public Sprite sprite; public float fillAmount = 1; }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static string activeScene;
        /// <summary>
        /// Only the name is recorded; Unity's LoadScene also unloads the current scene's objects,
        /// which here stay in GameObject.all.
        /// </summary>
        public static void LoadScene(string sceneName) { Debug.Log("LoadScene " + sceneName); activeScene = sceneName; }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data;
        public string text { get { return Encoding.UTF8.GetString(data); } }
    }

    // A real GET with System.Net.Http; the host routes it by HttpClient.DefaultProxy.
    public class UnityWebRequest : IDisposable
    {
        public string url, error;
        public bool isNetworkError, isHttpError;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

        public AsyncOperation SendWebRequest() { return new AsyncOperation(Task.Run(Send)); }

        async Task Send()
        {
            try
            {
                using var client = new HttpClient();
                var response = await client.GetAsync(url);
                downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                isHttpError = (int)response.StatusCode >= 400;
                if (isHttpError) error = "HTTP " + (int)response.StatusCode;
            }
            catch (Exception e) { isNetworkError = true; error = e.Message; }
        }

        public void Dispose() { }
    }
}
