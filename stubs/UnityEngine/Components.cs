// Stand-in for the game engine's built-in components (UnityEngine): the orthographic camera and
// screen, renderers, 2D physics, particles, audio and the animator as plain state holders, plus
// Application, Debug, JsonUtility and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// These are fixed, writable fields in this stub; in Unity, Screen.width and Screen.height
        /// are read-only and give the real window size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = Color.black;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in EngineHost.Cameras)
                {
                    if (c.destroyed || !c.enabled || !c.gameObject.activeInHierarchy) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    // When no enabled camera is tagged MainCamera, Unity's Camera.main is null,
                    // but this stub falls back to the first usable camera.
                    if (first == null) first = c;
                }
                return first;
            }
        }

        float HalfWidth => orthographicSize * aspect;

        /// <summary>
        /// This stub handles only an unrotated orthographic camera, working from its position
        /// alone. Unity's conversion also accounts for rotation and perspective cameras.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 offset = world - transform.position;
            return new Vector3((offset.x / HalfWidth + 1f) / 2f * Screen.width, (offset.y / orthographicSize + 1f) / 2f * Screen.height, offset.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x / Screen.width * 2f - 1f) * HalfWidth, p.y + (screen.y / Screen.height * 2f - 1f) * orthographicSize, p.z + screen.z);
        }

        internal bool Sees(Renderer renderer)
        {
            Vector3 center = renderer.transform.position, extents = renderer.Extents, eye = transform.position;
            return Math.Abs(center.x - eye.x) <= HalfWidth + extents.x && Math.Abs(center.y - eye.y) <= orthographicSize + extents.y;
        }
    }

    public class Sprite : Object
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
    }

    public class Renderer : Component
    {
        internal bool wasVisible;
        public Material sharedMaterial;
        public int sortingOrder;
        internal virtual Vector3 Extents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector3(Math.Abs(s.x) / 2f, Math.Abs(s.y) / 2f);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        Sprite spriteValue;
        bool sizeSet;
        Vector2 sizeValue = new Vector2(1, 1);
        public Color color = Color.white;
        public bool flipX;

        public Sprite sprite
        {
            get { return spriteValue; }
            set { spriteValue = value; if (!sizeSet && value != null) sizeValue = value.size; }
        }

        public Vector2 size { get { return sizeValue; } set { sizeValue = value; sizeSet = true; } }

        internal override Vector3 Extents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector3(Math.Abs(s.x * sizeValue.x) / 2f, Math.Abs(s.y * sizeValue.y) / 2f);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public Vector2 velocity;
        public float angularVelocity;
        /// <summary>
        /// Force is added straight to velocity here, ignoring mass and the physics step. Unity's
        /// default ForceMode2D.Force scales the change by mass over time; torque is treated the
        /// same way.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force;
        public void AddTorque(float torque) => angularVelocity += torque;
    }

    public class ParticleSystem : Component
    {
        float rate, radius = 1f;
        MinMaxGradient startColor;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;

        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public MainModule main => new MainModule(this);

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MinMaxGradient
        {
            public Color colorMin;
            public Color colorMax;
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve rateOverTime { get { return system.rate; } set { system.rate = value.constant; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem system) { this.system = system; }
            public float radius { get { return system.radius; } set { system.radius = value; } }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value; } }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;

        /// <summary>Nothing is heard here: the clip's name goes to the log.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) =>
            Debug.Log($"[audio] {clip?.name} (volume {volume * volumeScale:F2}, pitch {pitch:F2})");
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// An unknown name quietly gives false in this stub, while Unity also logs a warning that
        /// the parameter does not exist.
        /// </summary>
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class Canvas : Behaviour { }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static int targetFrameRate = -1;
        /// <summary>The save folder: a setting of the host.</summary>
        public static string persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tower-saves");
        public static void Quit() => EngineHost.quitPending = true;

        internal static void Log(string message, string stackTrace, LogType type)
        {
            if (logMessageReceived != null) logMessageReceived(message, stackTrace, type);
            else Console.WriteLine(message);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(message?.ToString(), "", LogType.Log);
        public static void LogError(object message) => Application.Log(message?.ToString(), "", LogType.Error);
        public static void LogException(Exception exception) =>
            Application.Log($"{exception.GetType().Name}: {exception.Message}", exception.StackTrace, LogType.Exception);
    }

    /// <summary>JSON of an object's public and [SerializeField] fields, as the engine writes it.</summary>
    public static class JsonUtility
    {
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)))
                        yield return f;
        }

        static bool Nested(Type type) => !type.IsPrimitive && !type.IsEnum && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute), false);

        static JsonNode Write(object value)
        {
            if (value == null) return null;
            if (Nested(value.GetType()))
            {
                var obj = new JsonObject();
                foreach (FieldInfo f in Fields(value.GetType())) obj[f.Name] = Write(f.GetValue(value));
                return obj;
            }
            if (value is IList list && !(value is string))
            {
                var array = new JsonArray();
                foreach (object item in list) array.Add(Write(item));
                return array;
            }
            return value.GetType().IsEnum ? JsonValue.Create(Convert.ToInt32(value)) : JsonSerializer.SerializeToNode(value, value.GetType());
        }

        static object Read(JsonNode node, Type type, object existing)
        {
            if (node == null) return null;
            if (Nested(type))
            {
                object target = existing ?? Activator.CreateInstance(type, true);
                Overwrite((JsonObject)node, target);
                return target;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonNode item in (JsonArray)node) list.Add(Read(item, type.GetGenericArguments()[0], null));
                return list;
            }
            return type.IsEnum ? Enum.ToObject(type, node.GetValue<int>()) : node.Deserialize(type);
        }

        static void Overwrite(JsonObject json, object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
                if (json.TryGetPropertyValue(f.Name, out JsonNode node)) f.SetValue(target, Read(node, f.FieldType, f.GetValue(target)));
        }

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            var json = new JsonObject();
            foreach (FieldInfo f in Fields(obj.GetType())) json[f.Name] = Write(f.GetValue(obj));
            return json.ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite) =>
            Overwrite((JsonObject)JsonNode.Parse(json), objectToOverwrite);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        /// <summary>
        /// Only the one-type constructor exists here; Unity's RequireComponent also accepts two or
        /// three types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
