// Stand-in for the Unity engine: what the plug-in and stubs/Game.cs call, no rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var clone = new GameObject(original.name + "(Clone)");
            // Unity's Instantiate also copies child objects, but this stub copies only the
            // object's own components, as shallow MemberwiseClone copies.
            clone.components.Clear();
            foreach (Component component in original.components)
            {
                clone.add(component.copy());
            }
            clone.transform.parent = parent;
            return clone;
        }
    }

    public class GameObject : Object
    {
        static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            // Unity starts a new GameObject with a plain Transform, but this stub gives each one a
            // RectTransform.
            AddComponent<RectTransform>();
        }

        public Transform transform => GetComponent<Transform>();

        /// <summary>
        /// Unity's Find skips inactive objects and accepts paths with '/', but this stub matches
        /// any object by exact name.
        /// </summary>
        public static GameObject Find(string name) => all.Find(gameObject => gameObject.name == name);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() => (T)add(new T());

        internal Component add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.live.Add(behaviour);
            }
            Engine.call(component, "Awake");
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal Component copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        public Transform parent;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class MonoBehaviour : Component
    {
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Color
    {
        /// <summary>
        /// Unity's Color also has an alpha channel, which this stub lacks.
        /// </summary>
        public float r, g, b;
        public static Color blue => new Color { b = 1 };
        public static Color deepSkyBlue => new Color { g = 0.75f, b = 1 };
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => Math.Max(0, Math.Min(1, value));
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // Step runs one frame of the engine's loop.
    public static class Engine
    {
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();

        public static void Step(float seconds)
        {
            Time.time += seconds;
            foreach (MonoBehaviour behaviour in live.ToArray())
            {
                call(behaviour, "Update");
            }
            LeanTween.update(seconds);
        }

        // Unity calls Awake and Update even when private.
        internal static void call(object target, string message) =>
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount;
        public Color color;
    }
}
