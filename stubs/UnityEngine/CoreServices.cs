/*
 * Stand-in for UnityEngine's Time, Input, KeyCode, Debug, Application, the inspector attributes
 * and UnityEngine.SceneManagement. Time and Input move only when EngineHost runs frames; Debug
 * writes one line to standard output.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, real, levelStart;
        public static float timeScale { get; set; } = 1;
        public static float time => (float)now;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Just the current deltaTime; Unity averages it over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float realtimeSinceStartup => (float)real;
        public static float timeSinceLevelLoad => (float)(now - levelStart);
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            now += deltaTime;
            real += dt;
            frameCount++;
        }
    }

    // Pressed only by what EngineHost.Touch/Key queue: one event per frame.
    public static class Input
    {
        static readonly Queue<(bool mouse, KeyCode key, bool down)> events = new Queue<(bool, KeyCode, bool)>();
        static (bool mouse, KeyCode key, bool down)? current;

        internal static void Enqueue(bool mouse, KeyCode key) { events.Enqueue((mouse, key, true)); events.Enqueue((mouse, key, false)); }
        internal static void Advance() => current = events.Count > 0 ? events.Dequeue() : ((bool, KeyCode, bool)?)null;

        public static Vector3 mousePosition { get; internal set; } // where the last touch was
        public static bool GetMouseButtonDown(int button) => button == 0 && current is { mouse: true, down: true };
        public static bool GetMouseButtonUp(int button) => button == 0 && current is { mouse: true, down: false };
        /// <summary>
        /// True only in the frame of a press, as GetMouseButtonDown, whereas Unity's GetMouseButton
        /// stays true on every frame the button is held.
        /// </summary>
        public static bool GetMouseButton(int button) => GetMouseButtonDown(button);
        public static bool GetKeyDown(KeyCode key) => current is { mouse: false, down: true } e && e.key == key;
        public static bool GetKeyUp(KeyCode key) => current is { mouse: false, down: false } e && e.key == key;
    }

    public enum TouchPhase { }

    public enum KeyCode
    {
        None = 0, Escape = 27, Space = 32, Alpha1 = 49, Alpha2, A = 97, D = 100, F = 102, S = 115
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception.ToString().Replace(Environment.NewLine, " | "));
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public static class Application
    {
        /// <summary>
        /// These three are fixed whatever the machine; Unity reports the real platform, system
        /// language and bundle identifier.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static string identifier => "com.example.game";
        public static void Quit() => EngineHost.QuitRequested = true;
        /// <summary>
        /// Only prints the link; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = EngineHost.activeScene };

        // Loads at the end of the current frame (EngineHost.Frame).
        public static void LoadScene(string sceneName)
        {
            if (EngineHost.scenes.Exists(s => s.name == sceneName)) EngineHost.pendingScene = sceneName;
            else Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
        }
    }
}
