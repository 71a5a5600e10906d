// Stand-in for the engine's services (UnityEngine): time, input, prefs, platform, logging, resources,
// rendering holders, 2D physics, events, analytics and the store review dialog.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float unscaledDeltaTime = 1f / 60;
        public static float time;
        public static float unscaledTime;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        public static LocationService location = new LocationService();

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 is reported here, and every other button always reads false. Unity
            // also reports the right and middle buttons.
            return button == 0 && Engine.mouseDown;
        }
    }

    public enum LocationServiceStatus
    {
        Stopped,
        Initializing,
        Running,
        Failed
    }

    public struct LocationInfo
    {
        public float latitude;
        public float longitude;
        public float altitude;
        public float horizontalAccuracy;
        public float verticalAccuracy;
        public double timestamp;
    }

    public class LocationService
    {
        public LocationServiceStatus status;
        public LocationInfo lastData;

        public void Start()
        {
            // Unity sets status to Initializing first and reaches Running later. Here it moves
            // straight to Running, or to Failed when the host gives no location.
            status = Engine.Location.HasValue ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
            Vector2 fix = Engine.Location.GetValueOrDefault();
            // Altitude stays 0 and both accuracies are fixed at 10 here. Unity reports the
            // device's own readings.
            lastData = new LocationInfo { latitude = fix.x, longitude = fix.y, horizontalAccuracy = 10, verticalAccuracy = 10, timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
        }

        public void Stop()
        {
            status = LocationServiceStatus.Stopped;
        }
    }

    /// <summary>
    /// In memory; Save also writes them to the host's file, which the host loads at start.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static string File;

        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }

        public static void Save()
        {
            if (File != null)
            {
                System.IO.File.WriteAllLines(File, prefs.Select(p => p.Key + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture)));
            }
        }

        public static void Load(string file)
        {
            File = file;
            foreach (string[] p in (System.IO.File.Exists(file) ? System.IO.File.ReadAllLines(file) : new string[0]).Select(l => l.Split('\t')).Where(p => p.Length == 3))
            {
                prefs[p[0]] = p[1] == "i" ? int.Parse(p[2]) : p[1] == "f" ? float.Parse(p[2], System.Globalization.CultureInfo.InvariantCulture) : (object)p[2];
            }
        }
    }

    public enum SystemLanguage
    {
        English,
        French
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isEditor { get { return false; } }

        public static SystemLanguage systemLanguage
        {
            // Only a LANG value starting with "fr" gives French, and anything else, including no
            // LANG at all, gives English. Unity reads the operating system's language.
            get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("fr") ? SystemLanguage.French : SystemLanguage.English; }
        }

        public static void OpenURL(string url)
        {
            // The URL is only printed here and nothing is opened, unlike Unity.
            Console.WriteLine("[url] " + url);
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This is always true here. Unity reports whether the device can vibrate.
        /// </summary>
        public static bool supportsVibration { get { return true; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/name.* beside the program; null when there is none.
        /// </summary>
        public static T Load<T>(string path) where T : TextAsset, new()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*").FirstOrDefault() : null;
            return file == null ? null : new T { name = path, text = System.IO.File.ReadAllText(file) };
        }
    }

    [AttributeUsage(AttributeTargets.All)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public string name; public ContextMenu(string name) { this.name = name; } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class Material : Object
    {
    }

    public class Font : Object
    {
        public Material material = new Material();
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public enum TextAnchor
    {
        MiddleCenter
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text;
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color;
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;
        public float gravityScale = 1;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (!isKinematic)
            {
                velocity += force * ((mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime) / mass);
            }
        }

        public void AddTorque(float torque)
        {
            if (!isKinematic)
            {
                // Unity divides torque by the body's rotational inertia, not by its mass.
                angularVelocity += torque * Time.fixedDeltaTime / mass;
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
        public float mass = 1;

        public void AddForce(Vector3 force)
        {
            if (!isKinematic)
            {
                velocity += force * (Time.fixedDeltaTime / mass);
            }
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Sweeps a circle from origin along direction and returns the nearest enabled circle on
        /// an active object whose layer is in the mask.
        /// </summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = new RaycastHit2D();
            float bestT = float.MaxValue;
            Vector2 d = direction * (1f / direction.magnitude);
            // Only enabled CircleCollider2D components are tested here. Unity's cast also hits
            // every other Collider2D shape.
            foreach (CircleCollider2D c in Engine.SceneObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components).OfType<CircleCollider2D>().Where(c => c.enabled))
            {
                Vector2 center = c.transform.position;
                float reach = radius + c.radius;
                Vector2 m = origin - center;
                float b = m.x * d.x + m.y * d.y;
                float disc = b * b - (m.x * m.x + m.y * m.y - reach * reach);
                if (disc < 0)
                {
                    continue;
                }
                float t = Math.Max(0, -b - (float)Math.Sqrt(disc));
                if (t <= distance && -b + Math.Sqrt(disc) >= 0 && t < bestT)
                {
                    bestT = t;
                    Vector2 toCast = origin + d * t - center;
                    best = new RaycastHit2D { collider = c, point = center + toCast * (c.radius / Math.Max(toCast.magnitude, 1e-6f)) };
                }
            }
            return best;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            listeners.ToList().ForEach(l => l());
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            // Nothing is sent here: the event is only printed, and no result is returned as
            // Unity's call does.
            Console.WriteLine("[analytics] " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}

namespace UnityEngine.iOS
{
    public static class Device
    {
        public static bool RequestStoreReview()
        {
            // No dialog is shown here, and true is returned every time. Unity returns false where
            // the review dialog is not available.
            Console.WriteLine("[store] review requested");
            return true;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Only the namespace is used (GameManager's using).
    /// </summary>
    public interface ISocialPlatform
    {
    }
}
