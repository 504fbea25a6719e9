// Stand-in for the Unity engine: time, input, settings, logging and the value types.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        public static float timeSinceLevelLoad { get { return (float)Engine.sinceLoad; } }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Engine.Log("ERROR: " + message); }
    }

    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, French, German, Japanese, Korean, Spanish, Unknown }
    public enum RuntimePlatform { Android, IPhonePlayer }
    public enum KeyCode { None, Escape }
    public enum FullScreenMovieControlMode { Full, CancelOnInput }

    public static class Application
    {
        // Settable here for the host, which plays the phone.
        public static string version = "1.0";
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static RuntimePlatform platform = RuntimePlatform.Android;
        /// <summary>
        /// This points at the system temp folder, unlike Unity, which gives a folder belonging to
        /// the app.
        /// </summary>
        public static string persistentDataPath = System.IO.Path.GetTempPath();

        public static void LoadLevel(string name) { Engine.LoadScene(name); }
        public static void Quit() { Debug.Log("Application.Quit"); Engine.quit = true; }
    }

    public static class Input
    {
        /// <summary>
        /// In this stub this is a fixed (0, 0, -1) that code may assign, unlike Unity, where it is
        /// read-only and comes from the device.
        /// </summary>
        public static Vector3 acceleration = new Vector3(0, 0, -1);
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        /// <summary>
        /// In this stub these are a fixed 1280 by 720 that code may assign, unlike Unity, where
        /// they report the real screen and cannot be set.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Prefs live only in this in-memory table of ints, so Save does nothing and the values are
        /// lost when the process ends, unlike Unity, which stores them on the device.
        /// </summary>
        internal static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void Save() { }
    }

    public static class Handheld
    {
        /// <summary>No video plays here: the file is logged and playback ends at once.</summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Debug.Log("Playing full screen movie: " + path);
            return true;
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black { get { return new Color(0, 0, 0); } }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public override bool Equals(object o) { return o is Vector2 v && this == v; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode(); }
        public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")"; }
    }

    public struct Rect
    {
        public Vector2 size;
        public Rect(Vector2 size) { this.size = size; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// No sound plays in this stub; only the clip's name is logged, unlike Unity, which plays
        /// the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { Debug.Log("Sound: " + (clip ? clip.name : "none")); }
    }

    public class Camera : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get { return parentTransform; } }
        public void SetParent(Transform p)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
        }
    }

    /// <summary>A screen-space overlay canvas: position is the screen point of the rect's
    /// centre, and anchoredPosition is measured from the parent's lower-left corner.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 offsetMin, offsetMax;
        private Vector2 anchored;

        public Rect rect { get { return new Rect(sizeDelta); } }
        public Vector2 anchoredPosition
        {
            get { return anchored; }
            set
            {
                anchored = value;
                var p = parent as RectTransform;
                position = p == null ? (Vector3)value : (Vector3)((Vector2)p.position - p.sizeDelta / 2 + value);
            }
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // In this stub cam is ignored, the result is always true, and localPoint is the plain
            // offset from the rect's position with no rotation or scale applied, unlike Unity,
            // which maps the point into the rect's own space.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
