// A stand-in for the Unity engine, not Unity: only the members that Ixrito, its tests and its
// example call, so that the scripts run outside Unity. It renders nothing and runs no frames; a
// caller plays that part.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    /// <summary>
    /// Rotations are not kept by this stand-in, so identity is the only one.
    /// </summary>
    public struct Quaternion
    {
        public static readonly Quaternion identity = new Quaternion();
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// The folder named by PERSISTENT_DATA_PATH, else the current directory.
        /// </summary>
        public static string persistentDataPath
        {
            get { return Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Environment.CurrentDirectory; }
        }
    }

    public class Object
    {
        /// <summary>
        /// Clones the original component's GameObject with a copy of each of its components, puts
        /// the clone at position and returns the clone's copy of the original.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = ((Component)original).gameObject;
            GameObject clone = new GameObject(source.name);
            Object copyOfOriginal = null;

            clone.SetActive(source.activeSelf);
            clone.transform.position = position;
            foreach (Component component in source._components)
            {
                if (!(component is Transform))
                {
                    Component copy = (Component)component.MemberwiseClone();
                    clone.Attach(copy);
                    if (component == original)
                    {
                        copyOfOriginal = copy;
                    }
                }
            }
            return copyOfOriginal;
        }
    }

    public class GameObject : Object
    {
        public string name;

        private bool _active = true;
        private Transform _transform;
        internal List<Component> _components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            _transform = AddComponent<Transform>();
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public bool activeSelf
        {
            get { return _active; }
        }

        public void SetActive(bool value)
        {
            _active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
        }

        /// <summary>
        /// Calls the parameterless method of that name, public or private, on each behaviour.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (Component component in _components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (component is MonoBehaviour && method != null)
                {
                    method.Invoke(component, null);
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
    }
}
