// A stand-in for the Unity engine: values, input, time, saved settings, levels, and components that only hold
// what would be seen or heard. No rendering, sound or video decoding.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);

        /// <summary>
        /// In this stub, any index other than 0 or 1 gives z, unlike Unity, which throws for
        /// indexes outside 0 to 2.
        /// </summary>
        public float this[int index]
        {
            get => index == 0 ? x : index == 1 ? y : z;
            set { if (index == 0) x = value; else if (index == 1) y = value; else z = value; }
        }
    }

    /// <summary>
    /// This stub has no fields, unlike Unity's Quaternion, which holds x, y, z and w.
    /// </summary>
    public struct Quaternion { }

    public struct Color
    {
        public float a;
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float value => (float)random.NextDouble();
        public static int Range(int min, int max) => random.Next(min, max);
        public static int RandomRange(int min, int max) => Range(min, max);
    }

    public static class Time
    {
        internal const float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
        /// <summary>
        /// In this stub this is a fixed 0.02 s scaled by timeScale, unlike Unity, which measures
        /// each frame.
        /// </summary>
        public static float deltaTime => fixedDeltaTime * timeScale;
    }

    public enum KeyCode { None, Return, Space, LeftArrow, RightArrow, LeftControl }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new(), last = new();

        // "Horizontal", from the arrows held.
        public static float GetAxisRaw(string axisName) =>
            (held.Contains(KeyCode.RightArrow) ? 1 : 0) - (held.Contains(KeyCode.LeftArrow) ? 1 : 0);

        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => held.Any(k => !last.Contains(k));
    }

    // Kept in a small file in the working folder, so that the values outlive the program.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";

        static Dictionary<string, int> Read() => File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new();

        public static int GetInt(string key) => Read().GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Application
    {
        // Builds a level's objects: registered by the program.
        public static Action<int> buildLevel;
        public static int loadedLevel;

        public static void LoadLevel(int index)
        {
            GameObject.scene.Clear();
            loadedLevel = index;
            buildLevel(index);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float time;
        /// <summary>
        /// Play does nothing in this stub, unlike Unity, which starts the clip.
        /// </summary>
        public void Play() { }
    }

    public class Animation : Component
    {
        public string clipName;
        public void CrossFade(string animation, float fadeLength) => clipName = animation;
    }

    public class Camera : Behaviour { }

    public class Light : Component
    {
        public float intensity;
    }

    public class Texture : Object { }

    public class MovieTexture : Texture
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }

    public class Material
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color { a = 1 };
    }
}
