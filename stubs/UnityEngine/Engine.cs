// Stand-in for the rest of the Unity engine that the game calls: components with no rendering or sound,
// value types, time, screen, input, console log, level loading, resources, JSON and PlayerPrefs.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public class Camera : Behaviour {
        public float orthographicSize = 5;

        // Orthographic: the screen's pixels around the camera position, orthographicSize units above and below it.
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            float unit = orthographicSize * 2 / Screen.height;
            return transform.position + new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, position.z);
        }
    }

    // No clips: a state that the scene names in events sends that animation event when its clip ends.
    public class Animator : Behaviour {
        /// <summary>
        /// In this stub every state's clip lasts a fixed half second, and its event fires once when
        /// that time is first reached; in Unity the clip sets the length and where events sit.
        /// </summary>
        public const float ClipLength = 0.5f;
        public Dictionary<string, string> events = new Dictionary<string, string>();
        public string state { get; private set; }
        private float time;

        public void Play(string stateName) {
            state = stateName;
            time = 0;
        }

        internal void Tick(float deltaTime) {
            string message;
            if (enabled && state != null && events.TryGetValue(state, out message) && time < ClipLength && (time += deltaTime) >= ClipLength) {
                gameObject.SendMessage(message);
            }
        }
    }

    public class Animation : Behaviour {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component {
        public Sprite sprite;
        /// <summary>
        /// This stub's color starts all zero, alpha included; Unity's SpriteRenderer starts white
        /// and opaque.
        /// </summary>
        public Color color;
    }

    public class Collider2D : Behaviour {
        /// <summary>
        /// An unrotated, unscaled box of this size; in Unity, Collider2D has no size, which belongs
        /// to BoxCollider2D.
        /// </summary>
        public Vector3 size = new Vector3(1, 1);

        internal bool Overlaps(Collider2D other) {
            Vector3 d = transform.position - other.transform.position;
            return System.Math.Abs(d.x) * 2 < size.x + other.size.x && System.Math.Abs(d.y) * 2 < size.y + other.size.y;
        }
    }

    public class TextAsset : Object {
        public string text;
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0); } }
        public static Vector3 up { get { return new Vector3(0, 1); } }
        public static Vector3 right { get { return new Vector3(1, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
            Vector3 d = target - current;
            float length = (float)System.Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            return length <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / length);
        }
    }

    public struct Quaternion {
        public Vector3 eulerAngles;
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
    }

    public struct Bounds {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 min { get { return center - size / 2; } }
        public Vector3 max { get { return center + size / 2; } }
    }

    public struct Color {
        public float r, g, b, a;
    }

    public static class Mathf {
        public static float Lerp(float a, float b, float t) { return a + (b - a) * System.Math.Clamp(t, 0, 1); }
    }

    public static class Random {
        private static System.Random random = new System.Random();
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public enum ScreenOrientation { Portrait }

    public static class Screen {
        /// <summary>
        /// Fixed at 640 by 1136 here; in Unity these come from the device or window.
        /// </summary>
        public static int width = 640, height = 1136;
        public static ScreenOrientation orientation;
    }

    public static class Input {
        public static Vector3 mousePosition;
    }

    public static class Debug {
        public static void Log(object message) { System.Console.WriteLine(message); }
    }

    public static class Application {
        public static string loadedLevelName { get; private set; }

        /// <summary>
        /// Only renames the level and restarts timeSinceLevelLoad; Unity's LoadLevel also replaces
        /// the scene's objects.
        /// </summary>
        public static void LoadLevel(string name) {
            loadedLevelName = name;
            Time.timeSinceLevelLoad = 0;
        }
    }

    // Assets are the files of Resources/ beside the program, found by name without extension.
    public static class Resources {
        public static T Load<T>(string path) where T : Object, new() {
            string file = Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault();
            if (file == null) { return null; }
            T asset = new T { name = path };
            TextAsset text = asset as TextAsset;
            if (text != null) { text.text = File.ReadAllText(file); }
            return asset;
        }
    }

    public static class JsonUtility {
        public static T FromJson<T>(string json) {
            return System.Text.Json.JsonSerializer.Deserialize<T>(json, new System.Text.Json.JsonSerializerOptions { IncludeFields = true });
        }
    }

    // Kept in a plain file in the working folder, so a later start reads what an earlier one saved.
    public static class PlayerPrefs {
        private const string FileName = "PlayerPrefs.txt";
        private static Dictionary<string, object> prefs = new Dictionary<string, object>();

        static PlayerPrefs() {
            if (!File.Exists(FileName)) { return; }
            foreach (string[] line in File.ReadAllLines(FileName).Select(l => l.Split('\t', 3))) {
                prefs[line[0]] = line[1] == "i" ? (object)int.Parse(line[2]) : line[2];
            }
        }

        private static void Write() {
            File.WriteAllLines(FileName, prefs.Select(p => p.Key + (p.Value is int ? "\ti\t" : "\ts\t") + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) {
            object value;
            return prefs.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "") {
            object value;
            return prefs.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }
        /// <summary>
        /// Each set or delete rewrites the file at once; Unity keeps changes in memory until Save
        /// or quitting.
        /// </summary>
        public static void SetInt(string key, int value) { prefs[key] = value; Write(); }
        public static void SetString(string key, string value) { prefs[key] = value; Write(); }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { prefs.Remove(key); Write(); }
        public static void DeleteAll() { prefs.Clear(); Write(); }
    }
}
