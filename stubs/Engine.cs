// Plain stand-in for the Unity engine (the frame loop, time, input, log, quitting and the
// attributes the scripts carry), written from what src/ and example/ call. It is not Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the engine: it holds keys down and runs frames. A frame starts every
    /// behaviour not yet started, then runs Update, then coroutines, then LateUpdate, each on the
    /// behaviours of active objects.
    /// </summary>
    public static class EngineLoop
    {
        internal static int frame;
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        /// <summary>Holds the key down for the next frame.</summary>
        public static void Press(KeyCode key) => pressed.Add(key);

        public static void Step(float seconds)
        {
            frame++;
            Input.down.UnionWith(pressed);
            pressed.Clear();
            Time.deltaTime = seconds * Time.timeScale;
            var behaviours = GameObject.live.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours.Where(b => b.Live && !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (var behaviour in behaviours.Where(b => b.Live && b.started)) behaviour.Call("Update");
            float scaled = Time.deltaTime;
            foreach (var behaviour in behaviours.Where(b => b.Live)) behaviour.RunCoroutines(scaled, seconds);
            foreach (var behaviour in behaviours.Where(b => b.Live && b.started)) behaviour.Call("LateUpdate");
            Input.down.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode { Space, Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>True only during the frame the host pressed the key for.</summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine($"Warning: {message}");
        public static void LogError(object message) => Console.WriteLine($"Error: {message}");
    }

    public static class Application
    {
        /// <summary>Raised by Quit; the host ends its loop on it.</summary>
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeFieldAttribute : Attribute { }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public class ContextMenuAttribute : Attribute
    {
        public ContextMenuAttribute(string itemName) { }
    }
}
