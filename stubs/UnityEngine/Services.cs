// Stand-in for the Unity engine (not Unity): time, input, application, cursor, animation, audio and the
// rendering types that src/ calls. Nothing is drawn or heard; what is set is kept for the host to show.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02, like fixedDeltaTime. Unity instead reports the time the last frame took,
        /// which varies.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public enum KeyCode { P, R, UpArrow, DownArrow }

    public static class Input
    {
        public static float GetAxis(string axisName) => Host.axes.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetButtonDown(string buttonName) => Host.down.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => Host.down.Contains(key.ToString());
        public static bool GetKey(KeyCode key) => Host.held.Contains(key.ToString());
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static void LoadLevel(int index) => Host.load = index;
        public static void Quit() => Host.quit = true;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Debug
    {
        /// <summary>
        /// Draws nothing, unlike Unity, which shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public class Animator : Behaviour
    {
        /// <summary>Bools and floats as set; a trigger counts how often it was set.</summary>
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetTrigger(string name) => values[name] = (values.TryGetValue(name, out var n) ? (int)n : 0) + 1;
    }

    public class AudioClip : Object
    {
        public readonly float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1, spatialBlend;
        public bool loop;
        public void PlayOneShot(AudioClip clip) => Host.sounds.Add((clip, pitch, transform.position));
    }

    public class Camera : Behaviour { }

    public class Renderer : Component
    {
        public Material material;
    }

    public enum HideFlags { DontSave = 52 }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        internal Shader() { }
        public static Shader Find(string name) => Host.shaders.TryGetValue(name, out var s) ? s : null;
        public static int PropertyToID(string name) => ids.TryGetValue(name, out var id) ? id : ids[name] = ids.Count + 1;
    }

    public class Material : Object
    {
        public readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        /// <summary>
        /// Ignores its shader argument, unlike Unity, which builds the material from that shader.
        /// </summary>
        public Material(Shader shader) { }
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class HideInInspector : Attribute { }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
