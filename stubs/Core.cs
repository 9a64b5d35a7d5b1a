// Stand-in for the Unity engine's services (UnityEngine): time, input, screen, log, application,
// camera, renderers, immediate-mode GUI and audio. The renderer and the sound device are not
// rebuilt: these keep the values they are given.
using System;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The frame's real time times timeScale.</summary>
        public static float deltaTime;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;

        public static int frameCount => Engine.frameCount;
    }

    public enum KeyCode { A, D, Escape, LeftArrow, RightArrow, LeftShift, RightShift, LeftControl, RightControl }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static bool GetKey(string name) => Engine.KeyHeld(name);
        public static bool GetKey(KeyCode key) => Engine.KeyHeld(Name(key));
        public static bool GetKeyDown(KeyCode key) => Engine.KeyDown(Name(key));

        public static Touch[] touches => Engine.Touches();

        /// <summary>Unity's name of a key, as GetKey(string) takes it.</summary>
        private static string Name(KeyCode key)
        {
            switch (key)
            {
                case KeyCode.LeftArrow: return "left";
                case KeyCode.RightArrow: return "right";
                case KeyCode.LeftShift: return "left shift";
                case KeyCode.RightShift: return "right shift";
                case KeyCode.LeftControl: return "left ctrl";
                case KeyCode.RightControl: return "right ctrl";
                default: return key.ToString().ToLowerInvariant();
            }
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString());
        public static void LogError(object message) => Engine.Log("Error: " + message);
    }

    public static class Application
    {
        /// <summary>Set by the stand-in (Engine.SetDataPath); by default a folder under the user's home, as Unity on Linux.</summary>
        public static string persistentDataPath = System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "DefaultCompany", "Game");

        public static event Action quitting;

        public static void Quit()
        {
            Engine.Log("Application.Quit");
            Engine.quitRequested = true;
            quitting?.Invoke();
        }

        /// <summary>No browser here: the address is logged.</summary>
        public static void OpenURL(string url) => Engine.Log("OpenURL: " + url);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    /// <summary>A placeholder picture: a name and a size in world units (the stand-in's own constructor).</summary>
    public class Sprite : Object
    {
        public Bounds bounds;

        public Sprite(string name, float width, float height)
        {
            this.name = name;
            bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0));
        }
    }

    public class Texture : Object { }

    public class Font : Object { }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public Font font;
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUIContent
    {
        public string text;
    }

    /// <summary>Nothing is drawn; labels are logged.</summary>
    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect,
            Color color, float borderWidth, float borderRadius) { }

        public static void Label(Rect position, GUIContent content, GUIStyle style) => Engine.Log("GUI: " + content.text);
    }

    /// <summary>A placeholder sound (the stand-in's own constructor).</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>No sound device: the source keeps its clip, volume and what it was last asked to play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying;
        public AudioClip lastOneShot;

        public void Play() { isPlaying = clip != null; }

        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000f;
    }

    public class AudioHighPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000f;
    }
}
