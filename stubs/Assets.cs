// Stand-in for the Unity engine, not the engine: coroutine yields, assets, Resources, sound and
// the console, with only the members that the game, the example and the tests call. No sound is
// played; an AudioSource remembers the last clip it was asked to play.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int waitFrame;
        internal double waitScaled, waitReal;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        /// <summary>
        /// Stand-in only: the clip it was last asked to play.
        /// </summary>
        public AudioClip lastPlayed;

        public void PlayOneShot(AudioClip clip) => lastPlayed = clip;
        public void Play() => lastPlayed = clip;
        public void Stop() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    /// <summary>
    /// Reads src/Resources as copied beside the program: a sprite for each PNG file, named by the
    /// file; an asset for each JSON file, of the class its m_Script names, fields set by name.
    /// </summary>
    public static class Resources
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            Converters = { new JsonStringEnumConverter() }
        };

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder)) return new T[0];
            var found = new List<T>();
            foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
            {
                Object asset = file.EndsWith(".png") ? new Sprite()
                    : file.EndsWith(".json") ? LoadAsset(file)
                    : null;
                if (asset is T loaded)
                {
                    loaded.name = Path.GetFileNameWithoutExtension(file);
                    found.Add(loaded);
                }
            }
            return found.ToArray();
        }

        static Object LoadAsset(string file)
        {
            JsonElement root = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
            string script = root.GetProperty("m_Script").GetString();
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).First(t => t != null);
            var asset = (Object)Activator.CreateInstance(type);
            foreach (JsonProperty property in root.EnumerateObject())
            {
                FieldInfo field = type.GetField(property.Name);
                if (field == null) continue;
                field.SetValue(asset, field.FieldType == typeof(AudioClip)
                    ? new AudioClip { name = property.Value.GetString() }
                    : property.Value.Deserialize(field.FieldType, options));
            }
            return asset;
        }
    }
}
