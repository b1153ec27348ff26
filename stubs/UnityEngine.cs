// Stand-in for the Unity engine: a plain object model with the members the plugin calls, no
// scene, rendering or real asset bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class Component : Object
    {
        public GameObject gameObject;
    }

    public class MonoBehaviour : Component
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        /// <summary>
        /// The bundle's prefabs carry the components the plugin asks for, so one is added at the
        /// first request and the same one is returned after that.
        /// </summary>
        public T GetComponent<T>() where T : Component, new()
        {
            var component = components.OfType<T>().FirstOrDefault();
            if (component == null)
            {
                component = new T { gameObject = this };
                components.Add(component);
            }
            return component;
        }
    }

    public class AssetBundle : Object
    {
        /// <summary>
        /// A null stream, such as a resource that was not embedded, fails here as in the engine.
        /// </summary>
        public static AssetBundle LoadFromStream(Stream stream) =>
            stream == null ? throw new ArgumentNullException(nameof(stream)) : new AssetBundle();

        public T LoadAsset<T>(string name) where T : Object, new() => new T { name = name };
    }
}
