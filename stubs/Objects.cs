// Plain stand-in for the Unity engine (objects, components, behaviours), written from what src/
// and example/ call. It is not Unity: no editor, no serialization, no hierarchy of transforms.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>A field-by-field copy; used here for assets, whose fields are plain values.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)original.MemberwiseClone();
        }

        /// <summary>The first such component on an active object of the loaded scene, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.live.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        // Every object of the loaded scene, in the order it was made; SceneManager drops them all.
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            live.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            bool wasActive = activeSelf;
            activeSelf = value;
            if (value && !wasActive)
                foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                    behaviour.AwakeOnce();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activeSelf && component is MonoBehaviour behaviour)
                behaviour.AwakeOnce();
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Coroutine
    {
        internal readonly IEnumerator routine;
        internal float waited;
        internal int lastFrame;
        internal bool done;

        internal Coroutine(IEnumerator routine) { this.routine = routine; }

        // Moves the routine on to its next yield; false once it has ended.
        internal bool Advance()
        {
            waited = 0f;
            lastFrame = EngineLoop.frame;
            done = !routine.MoveNext();
            return !done;
        }
    }

    public class MonoBehaviour : Component
    {
        private readonly List<Coroutine> coroutines = new List<Coroutine>();
        private bool awoken;
        internal bool started;

        internal bool Live => !gameObject.destroyed && gameObject.activeSelf;

        internal void AwakeOnce()
        {
            if (awoken) return;
            awoken = true;
            Call("Awake");
        }

        // Runs the script's own Awake, Start, Update or LateUpdate, whatever its access.
        internal void Call(string message)
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            if (coroutine.Advance())
                coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in coroutines) coroutine.done = true;
            coroutines.Clear();
        }

        // A routine waits while its yield asks to: null for one frame, WaitForSeconds in scaled
        // time, WaitForSecondsRealtime in real time.
        internal void RunCoroutines(float scaledDelta, float realDelta)
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.done || coroutine.lastFrame == EngineLoop.frame) continue;
                object current = coroutine.routine.Current;
                coroutine.waited += current is WaitForSecondsRealtime ? realDelta : scaledDelta;
                float wait = current is WaitForSeconds scaled ? scaled.seconds
                    : current is WaitForSecondsRealtime real ? real.seconds : 0f;
                if (coroutine.waited >= wait && !coroutine.Advance())
                    coroutines.Remove(coroutine);
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }
}
