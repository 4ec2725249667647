// Stand-in for the Unity engine: its value types, services and plain components; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 down => new Vector2(0f, -1f);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", x, y);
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
    }

    public struct Quaternion
    {
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 min => new Vector3(center.x - size.x / 2f, center.y - size.y / 2f, center.z - size.z / 2f);
        public Vector3 max => new Vector3(center.x + size.x / 2f, center.y + size.y / 2f, center.z + size.z / 2f);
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
        public static float Sign(float f) => f >= 0f ? 1f : -1f;

        public static float Abs(float f) => Math.Abs(f);

        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Time
    {
        // Every frame is one fixed step.
        public static float deltaTime => 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static event Action quitting;

        /// <summary>
        /// Only raises quitting and leaves the process running, while a Unity player also exits.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the first active Camera of any tag, while Unity picks the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindFirstObjectByType<Camera>();
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    // Keeps its parameters; there is no state machine, so a trigger stays set.
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> parameters = new Dictionary<int, bool>();

        public static int StringToHash(string name)
        {
            int hash = -2128831035;
            foreach (char c in name) hash = unchecked((hash ^ c) * 16777619);
            return hash;
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);

        public void SetBool(int id, bool value) => parameters[id] = value;

        public bool GetBool(string name) => parameters.TryGetValue(StringToHash(name), out bool value) && value;

        public void SetTrigger(string name) => SetBool(name, true);
    }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        // The sound device: a played clip is written out by name.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("sound: " + clip.name);
    }

    public class YieldInstruction
    {
        internal float seconds;
    }

    public class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The listed types are ignored, so adding a script adds nothing else, while Unity adds the
        /// required components.
        /// </summary>
        public RequireComponent(params Type[] types)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => Engine.Scenes.Count;

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };

        // The load happens at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
    }
}

namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        private readonly object value;

        public InputValue(object value) => this.value = value;

        public bool isPressed => value is bool pressed && pressed;

        public T Get<T>() => (T)value;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
