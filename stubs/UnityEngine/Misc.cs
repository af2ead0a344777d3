// Stand-in for the Unity engine: camera, input, screen, time, GUI, assets, renderers, animation,
// audio, logging and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 in this stub and cannot be set, unlike Unity, where deltaTime is the
        /// measured length of the last frame and fixedDeltaTime is a settable project value.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, whereas Unity reports the real window or display
        /// size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    /// <summary>Perspective, looking along its +Z; screen points in pixels from the bottom left.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;

        /// <summary>
        /// Any enabled camera qualifies here, while Unity picks the first enabled camera tagged
        /// "MainCamera".
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        float tan => MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        static float aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(0.5f + l.x / (l.z * tan * aspect) / 2, 0.5f + l.y / (l.z * tan) / 2, l.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 d = transform.rotation * new Vector3((p.x / Screen.width - 0.5f) * 2 * tan * aspect, (p.y / Screen.height - 0.5f) * 2 * tan, 1);
            return new Ray(transform.position + d * nearClipPlane, d);
        }
    }

    public enum KeyCode { None, Space, Escape, LeftShift, F3, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public struct Touch { }

    /// <summary>Set by the host and the tests; "Down" and "Up" compare with the last frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3], lastButtons = new bool[3];
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;

        /// <summary>
        /// Always empty in this stub, whereas Unity returns the touches active this frame on touch
        /// devices.
        /// </summary>
        public static Touch[] touches => new Touch[0];
        public static bool anyKey => keys.Count > 0 || buttons.Contains(true);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static bool GetMouseButton(int button) => buttons[button];
        public static bool GetMouseButtonDown(int button) => buttons[button] && !lastButtons[button];
        public static bool GetMouseButtonUp(int button) => !buttons[button] && lastButtons[button];
        /// <summary>
        /// An axis that was never set gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis not set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;

        public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }
        public static void SetMouseButton(int button, bool held) => buttons[button] = held;
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void EndFrame() { lastKeys.Clear(); lastKeys.UnionWith(keys); Array.Copy(buttons, lastButtons, 3); }
        internal static void Reset() { keys.Clear(); lastKeys.Clear(); Array.Clear(buttons); Array.Clear(lastButtons); axes.Clear(); mousePosition = Vector3.zero; }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        /// <summary>The current cursor.</summary>
        public static Texture2D texture { get; internal set; }
        /// <summary>
        /// The hotspot and cursor mode are ignored; only the texture is kept, whereas Unity uses
        /// both when drawing the cursor.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;
        /// <summary>The last draw of this frame.</summary>
        public static Texture drawnTexture;
        public static Color drawnColor;
        /// <summary>
        /// Nothing is drawn in this stub; only the last texture and the colour in force are
        /// recorded, unlike Unity, which renders the texture in the given rectangle.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { drawnTexture = image; drawnColor = color; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Resources
    {
        /// <summary>Prefabs and inactive objects too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.objects.SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        bool instanced;

        /// <summary>The renderer's own copies, made on first use and named "NAME (Instance)".</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced) sharedMaterials = sharedMaterials.Select(m => new Material { name = m.name + " (Instance)", color = m.color }).ToArray();
                instanced = true;
                return sharedMaterials;
            }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    /// <summary>Keeps its settings; no sound is played.</summary>
    public class AudioSource : Behaviour
    {
        public float spatialBlend;
        public void PlayOneShot(AudioClip clip) { }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    /// <summary>An asset: the states (clips) and the one that plays from Start, if any.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
        public string defaultState;
    }

    /// <summary>While enabled, advances its state each frame and sends each event as its time passes.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        AnimationClip clip;
        float time;
        bool begun;

        public void Play(string stateName)
        {
            // A state name that no clip has makes First throw InvalidOperationException in this
            // stub, whereas Unity logs a warning that the state could not be found.
            clip = runtimeAnimatorController.animationClips.First(c => c.name == stateName);
            time = 0;
            begun = true;
        }

        internal void Tick()
        {
            if (!begun && runtimeAnimatorController?.defaultState != null) Play(runtimeAnimatorController.defaultState);
            begun = true;
            if (clip is null) return;
            var playing = clip;
            float from = time;
            time = Math.Min(time + Time.deltaTime, playing.length);
            bool ended = time >= playing.length;
            if (ended) clip = null;
            foreach (var e in playing.events)
                if (e.time >= from && (e.time < time || ended && e.time <= time)) gameObject.SendMessage(e.functionName);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
}
