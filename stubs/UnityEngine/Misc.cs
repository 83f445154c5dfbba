// Stand-in for Unity's sound, animation, particles, renderers, PlayerPrefs and Analytics (not Unity's code): they keep state and draw or play nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object { }

    /// Plays nothing; keeps what it was asked to play for the example's `show`.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        [NonSerialized] public List<string> played = new List<string>();
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => played.Add(clip.name);
        public void Play() => played.Add($"{clip.name} (pitch {pitch:0.00})");
    }

    public class AnimationClip : Object { public float length = 1; }
    public class AnimationState { public AnimationClip clip; }

    public class Animation : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        public string playing;
        public void CrossFade(string name) => playing = name;
        /// <summary>
        /// A name with no matching clip throws here, where Unity gives null.
        /// </summary>
        public AnimationState this[string name] => new AnimationState { clip = clips.First(c => c.name == name) };
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        double startedAt;
        void OnEnable() => startedAt = Time.now;
        /// <summary>
        /// Ignores withChildren and is alive only for duration seconds after enabling, unlike
        /// Unity, which checks for emitting or live particles.
        /// </summary>
        public bool IsAlive(bool withChildren) => Time.now - startedAt < duration;
    }

    public class Material : Object { }
    public class Renderer : Behaviour { }
    public class SpriteRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Material material; }

    /// Kept in PlayerPrefs.txt in the working folder, from one run to the next.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

        static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + p.Value));
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : 0;
        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";
        /// <summary>
        /// Each set rewrites the file at once, where Unity writes on quit or PlayerPrefs.Save.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }
}

namespace UnityEngine.Analytics
{
    /// Prints each event and its values.
    public static class Analytics
    {
        public static void CustomEvent(string name, IDictionary<string, object> data) =>
            Console.WriteLine($"analytics {name}: " + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)));
    }
}
