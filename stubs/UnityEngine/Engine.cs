// Stand-in for the part of Unity's engine (UnityEngine) that the game calls: scene objects, components,
// coroutines and the frame loop that Unity's player runs. Not a rebuild of Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool m_destroyed;

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.m_destroyed;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Ignores the rotation, and components are shallow copies whose references are not
            // remapped to the copy as in Unity.
            var copy = original.clone();
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            return copy;
        }

        // carried out at the end of the frame, as Unity does
        public static void Destroy(Object obj)
        {
            // Only GameObjects can be destroyed here; any other Object fails the cast, unlike
            // Unity, which also destroys components.
            Player.s_destroyed.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        List<Component> m_components = new List<Component>();

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = add(new Transform());
            transform.SetParent(null);
        }

        public void SetActive(bool value)
        {
            // Only sets the flag; Unity would also call OnEnable or OnDisable.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return add(new T());
        }

        T add<T>(T component) where T : Component
        {
            component.gameObject = this;
            m_components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Player.s_behaviours.Add(behaviour);
                // Awake runs at once even on an inactive object, unlike Unity, which waits until
                // the object becomes active.
                Player.invoke(behaviour, "Awake");
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (var component in m_components)
                if (component is T found)
                    return found;
            return null;
        }

        public void SendMessage(string methodName, object value)
        {
            // Reaches inactive objects and ignores a missing receiver, unlike Unity, which skips
            // inactive objects and by default logs an error.
            foreach (var component in m_components.ToArray())
                Player.invoke(component, methodName, value);
        }

        // active objects only; "a/b" walks from a root
        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            foreach (var obj in Player.all(Player.s_roots))
            {
                var found = obj.transform;
                for (int i = 1; i < parts.Length && found != null; i++)
                    found = found.Find(parts[i]);
                if (obj.name == parts[0] && (parts.Length == 1 || obj.transform.parent == null) && found != null && found.gameObject.activeInHierarchy)
                    return found.gameObject;
            }
            return null;
        }

        internal GameObject clone()
        {
            var copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            copy.transform.localScale = transform.localScale;
            foreach (var component in m_components)
                if (!(component is Transform))
                    copy.add(component.copy());
            foreach (var child in transform.m_children)
                child.gameObject.clone().transform.SetParent(copy.transform);
            return copy;
        }

        internal void kill()
        {
            transform.siblings().Remove(transform);
            markDestroyed();
        }

        void markDestroyed()
        {
            m_destroyed = true;
            foreach (var component in m_components)
            {
                component.m_destroyed = true;
                Player.s_behaviours.Remove(component as MonoBehaviour);
            }
            foreach (var child in transform.m_children)
                child.gameObject.markDestroyed();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        internal List<Transform> m_children = new List<Transform>();

        /// <summary>
        /// A plain value that does not follow the parent, unlike Unity's world position.
        /// </summary>
        public Vector3 position { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Transform parent { get; private set; }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        // a direct child, active or not, the first of that name
        public Transform Find(string name)
        {
            // Takes a single name, unlike Unity's Transform.Find, which also walks a path such as
            // a/b.
            return m_children.Find(child => child.gameObject.name == name);
        }

        public void SetParent(Transform newParent)
        {
            siblings().Remove(this);
            parent = newParent;
            siblings().Add(this);
        }

        internal List<Transform> siblings()
        {
            return parent == null ? Player.s_roots : parent.m_children;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool m_started;

        public void StartCoroutine(IEnumerator routine)
        {
            // Coroutines here keep running after their object is destroyed or deactivated, unlike
            // Unity, which stops them.
            Player.step(routine);
        }
    }

    public class WaitForSeconds
    {
        internal float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void nextFrame()
        {
            frameCount++;
            time = frameCount / 60f;
        }
    }

    // The frame loop of Unity's player, which the host (the example, the tests) calls:
    // frames of 1/60 s running Start, Update, due coroutines, then the destroys.
    public static class Player
    {
        internal static List<Transform> s_roots = new List<Transform>();
        internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static List<GameObject> s_destroyed = new List<GameObject>();
        static List<(IEnumerator routine, float resume)> s_coroutines = new List<(IEnumerator, float)>();

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++)
            {
                Time.nextFrame();
                var live = s_behaviours.FindAll(behaviour => behaviour.gameObject.activeInHierarchy);
                foreach (var behaviour in live)
                {
                    if (!behaviour.m_started)
                    {
                        behaviour.m_started = true;
                        invoke(behaviour, "Start");
                    }
                }
                foreach (var behaviour in live)
                    invoke(behaviour, "Update");
                foreach (var coroutine in s_coroutines.ToArray())
                {
                    if (isDue(coroutine.resume) && s_coroutines.Remove(coroutine))
                        step(coroutine.routine);
                }
                foreach (var obj in s_destroyed)
                    if (obj)
                        obj.kill();
                s_destroyed.Clear();
            }
        }

        // empties the scene
        public static void Reset()
        {
            foreach (var root in s_roots.ToArray())
                root.gameObject.kill();
            s_coroutines.Clear();
            s_destroyed.Clear();
        }

        internal static bool isDue(float time)
        {
            return Time.time + 0.001f >= time;
        }

        internal static void step(IEnumerator routine)
        {
            if (routine.MoveNext())
                s_coroutines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.m_seconds ?? 0)));
        }

        internal static void invoke(object target, string methodName, params object[] args)
        {
            var method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static IEnumerable<GameObject> all(List<Transform> level)
        {
            foreach (var transform in level.ToArray())
            {
                yield return transform.gameObject;
                foreach (var child in all(transform.m_children))
                    yield return child;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Always LinuxPlayer, unlike Unity, which reports the platform the game runs on.
            get { return RuntimePlatform.LinuxPlayer; }
        }
    }
}
