// Stand-in for UnityEngine, not to be had here: only what the project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y;

        public Vector3(float x, float y)
        {
            (this.x, this.y) = (x, y);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        // Objects here have no children: their own components are found.
        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.components.OfType<T>().ToArray();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class MonoBehaviour : Component
    {
    }

    public class SpriteRenderer : Component
    {
        public string sortingLayerName;
    }

    public class GameObject
    {
        internal readonly List<Component> components = new List<Component>();

        public string name;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public bool activeSelf = true;

        // Sends Awake to the new component, as Unity does.
        public T AddComponent<T>() where T : Component, new()
        {
            // Awake runs at once here even on an inactive object, while Unity waits until the
            // object is first active.
            T component = new T { gameObject = this };
            components.Add(component);
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        /// <summary>
        /// Only records the flag, while Unity's deactivation also calls OnDisable and stops
        /// updates.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }
    }

    public static class Random
    {
        public static int Range(int min, int max)
        {
            return System.Random.Shared.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
