// Plain stand-in for Unity's UI, events, scene loading and TextMeshPro, written from what src/ and
// example/ call. It is not Unity: nothing is drawn; the host prints what is on screen.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray()) listener();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        /// <summary>A click invokes it.</summary>
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
    }

    public class Image : Component
    {
        public Sprite sprite { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static Scene active;

        /// <summary>The host registers the code that builds a scene under its name.</summary>
        public static void AddScene(string name, Action build) => builders[name] = build;

        /// <summary>Drops every object, then builds the named scene again.</summary>
        public static void LoadScene(string name)
        {
            foreach (var gameObject in GameObject.live) gameObject.destroyed = true;
            GameObject.live.Clear();
            active = new Scene { name = name };
            builders[name]();
        }

        public static Scene GetActiveScene() => active;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : UnityEngine.Component
    {
        public int value { get; set; }
    }
}
