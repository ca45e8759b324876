// Stand-in for the Unity engine: time, input, saved prefs, sound, looks, particles and gizmos.
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The frame's 0.02 s times timeScale as it was when the frame began.</summary>
        public static float deltaTime, time;
        public static float timeScale = 1;
    }

    public static class Input
    {
        /// <summary>The keys the host holds down for the next frame.</summary>
        public static readonly HashSet<string> held = new HashSet<string>();
        static HashSet<string> before = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

        static readonly Dictionary<string, string[][]> axes = new Dictionary<string, string[][]>
        {
            ["Horizontal"] = new[] { new[] { "a", "d" }, new[] { "left", "right" } },
            ["HorizontalAD"] = new[] { new[] { "a", "d" } },
            ["HorizontalArr"] = new[] { new[] { "left", "right" } },
        };

        internal static void Next()
        {
            down = held.Except(before).ToHashSet();
            up = before.Except(held).ToHashSet();
            before = held.ToHashSet();
        }

        public static bool GetKeyDown(string name) => down.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLowerInvariant());
        public static bool GetKeyUp(KeyCode key) => up.Contains(key.ToString().ToLowerInvariant());

        /// <summary>
        /// Unity eases keyboard axes toward their target over several frames; this stub returns -1,
        /// 0 or 1 at once from the held keys.
        /// </summary>
        public static float GetAxis(string axisName) =>
            Math.Clamp(axes[axisName].Sum(keys => (held.Contains(keys[1]) ? 1 : 0) - (held.Contains(keys[0]) ? 1 : 0)), -1, 1);
    }

    public static class PlayerPrefs
    {
        static string file;
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>Reads the prefs file, one "key, int or float, value" line a pref, tab-separated.</summary>
        public static void Load(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (string[] f in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(f => f.Length == 3))
                values[f[0]] = f[1] == "int" ? (object)int.Parse(f[2], CultureInfo.InvariantCulture) : float.Parse(f[2], CultureInfo.InvariantCulture);
        }

        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out object v) && v is float f ? f : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;

        public static void Save() => File.WriteAllLines(file, values.Select(kv =>
            kv.Key + "\t" + (kv.Value is int ? "int" : "float") + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host ends the program after the command.</summary>
        public static bool quitting;
        public static void Quit() => quitting = true;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioClip : Object { }
    public class Material : Object { }
    public class Animator : Component { }

    public class AudioSource : Component
    {
        public bool mute;
        /// <summary>
        /// Prints the clip's name where Unity would play the sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip.name);
    }

    public class Renderer : Component
    {
        public Material material;
    }

    /// <summary>Plays for its duration from when it is switched on, or from Play.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        public bool enableEmission = true;
        internal float playedAt;

        internal override void Enabled() => playedAt = Time.time;

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) p.playedAt = Time.time;
        }

        public bool IsAlive(bool withChildren) => Systems(withChildren).Any(p => Time.time - p.playedAt < p.duration);
    }

    public static class Gizmos
    {
        public static Matrix4x4 matrix;
        public static Color color;

        /// <summary>
        /// Unity draws the cube in the scene view; this stub prints its transformed center, its
        /// size and its color.
        /// </summary>
        public static void DrawCube(Vector3 center, Vector3 size) =>
            Console.WriteLine("gizmo cube at " + matrix.MultiplyPoint(center) + " size " + size + " " + color);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Unity's RequireComponent makes AddComponent add the required type as well; this stub's
        /// attribute does nothing.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
