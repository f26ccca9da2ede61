// A plain stand-in for the Unity engine, not Unity: it holds only the members that src/ calls, plus
// the engine's own part (making components, sending OnEnable, Update each frame and OnDisable on
// Destroy). In a real Unity project it is not used.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags
    {
        HideInHierarchy = 1
    }

    public class Object
    {
        public HideFlags hideFlags;

        private bool bDestroyed = false;

        /// <summary>
        /// False for null or destroyed objects, as in Unity.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.bDestroyed;
        }

        /// <summary>
        /// Destroying a GameObject destroys its components too. Behaviours get OnDisable first.
        /// </summary>
        public static void Destroy(Object obj)
        {
            List<Object> dying = new List<Object> { obj };
            if (obj is GameObject go)
            {
                dying.AddRange(go.components);
            }

            foreach (Object dead in dying)
            {
                if (!dead.bDestroyed && dead is MonoBehaviour behaviour)
                {
                    Engine.Send(behaviour, "OnDisable");
                }
                dead.bDestroyed = true;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        /// <summary>
        /// The name is not kept by this stand-in.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            foreach (Type type in components)
            {
                Component component = (Component)Activator.CreateInstance(type, true);
                component.gameObject = this;
                this.components.Add(component);

                if (component is MonoBehaviour behaviour)
                {
                    Engine.Add(behaviour);
                }
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// The engine's part: the host program calls RunFrame once a frame.
    /// </summary>
    public static class Engine
    {
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            behaviours.RemoveAll(behaviour => !behaviour);

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour)
                {
                    Send(behaviour, "Update");
                }
            }
        }

        internal static void Add(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            Send(behaviour, "OnEnable");
        }

        /// <summary>
        /// Unity's messages are private methods, so they are found by name, as Unity does.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
