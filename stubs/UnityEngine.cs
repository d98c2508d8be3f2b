// Plain stand-in for the game engine, with no rendering.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original) where T : Object
        {
            // Unity copies a GameObject's whole hierarchy, but this shallow clone shares its
            // component and child lists; only a Material gets its own property table.
            var copy = (T)original.MemberwiseClone();
            if (copy is Material material)
            {
                material.properties = new(material.properties);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
    }

    public class MonoBehaviour : Component
    {
    }

    public class Renderer : Component
    {
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
    }

    public class Material : Object
    {
        internal Dictionary<string, object> properties = new();

        public void SetColor(string propertyName, Color value) => properties[propertyName] = value;

        public void SetFloat(string propertyName, float value) => properties[propertyName] = value;

        public void SetTexture(string propertyName, Texture value) => properties[propertyName] = value;

        public Texture GetTexture(string propertyName) => properties.GetValueOrDefault(propertyName) as Texture;
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new();
        private readonly List<GameObject> children = new();

        /// <summary>
        /// Unity's GameObject constructors take no parent; here the second argument adds the object
        /// as a child, which GetComponentsInChildren then walks.
        /// </summary>
        public GameObject(string name = null, GameObject parent = null)
        {
            this.name = name;
            parent?.children.Add(this);
        }

        // As in the engine, a component takes its object's name and wakes at once.
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(children.SelectMany(child => child.GetComponentsInChildren<T>())).ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    }

    public static class Resources
    {
        // One path may hold assets of several types.
        internal static readonly List<(string path, Object asset)> Assets = new();

        public static T Load<T>(string path) where T : Object => Assets.FirstOrDefault(entry => entry.path == path && entry.asset is T).asset as T;
    }

    // Reads the placeholder format: a line an asset, "Type name", and a material's "property=texture".
    public class AssetBundle : Object
    {
        internal readonly List<Object> assets = new();

        /// <summary>
        /// Unity reads its binary bundle format; this stub reads only the text format described
        /// above.
        /// </summary>
        public static AssetBundle LoadFromStream(Stream stream)
        {
            var bundle = new AssetBundle();
            foreach (var line in new StreamReader(stream).ReadToEnd().Trim().Split('\n'))
            {
                var words = line.Split(' ');
                var asset = (Object)Activator.CreateInstance(Type.GetType("UnityEngine." + words[0], true));
                asset.name = words[1];
                foreach (var property in words.Skip(2).Select(pair => pair.Split('=')))
                {
                    ((Material)asset).SetTexture(property[0], new Texture { name = property[1] });
                }
                bundle.assets.Add(asset);
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object => assets.OfType<T>().FirstOrDefault(asset => asset.name == name);
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        On
    }
}
