// Stand-in for the Unity engine (a host program that cannot be had here): only the members that
// the plug-in and the game's stand-ins use. A coroutine runs at once to its end, and each poll of
// a WaitUntil is one frame in which Update() runs on every live component.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>Takes a GameObject out of the live objects and out of its parent's children.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                GameObject.live.Remove(go);
                go.transform.SetParent(null);
            }
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        private readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name)
        {
            transform = new Transform { gameObject = this };
            live.Add(this);
        }

        public void SetActive(bool value) { }

        /// <summary>Makes the component, links it to this object and calls its Awake.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Call(component, "Awake");
            return component;
        }

        /// <summary>One frame: Update() on every live component that has one.</summary>
        internal static void Frame()
        {
            foreach (GameObject go in live.ToArray())
                foreach (Component component in go.components.ToArray()) Call(component, "Update");
        }

        private static void Call(Component component, string method)
        {
            component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(component, null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parent;
        public Vector3 localScale = Vector3.one;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Run(routine);
            return new Coroutine();
        }

        /// <summary>A nested IEnumerator runs to its end; WaitUntil is polled frame by frame; anything else passes.</summary>
        private static void Run(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                if (routine.Current is IEnumerator nested) Run(nested);
                else if (routine.Current is WaitUntil wait)
                    while (!wait.predicate()) GameObject.Frame();
            }
        }
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds) { }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public struct Vector3
    {
        public static readonly Vector3 one = new Vector3(1f, 1f, 1f);
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }
}

namespace UnityEngine.UI
{
    /// <summary>A text component: setting its text prints the line it shows.</summary>
    public class Text : Component
    {
        private string shown;
        public string text
        {
            get => shown;
            set { shown = value; Console.WriteLine("Text: " + value); }
        }
    }
}
