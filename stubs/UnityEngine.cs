// Stand-in for the Unity engine, a host program that is not rebuilt here: only the members that
// src/, examples/ and tests/ call. The scene is one shared list of GameObjects; messages such as
// Start, Update and OnDestroy are sent by whoever plays the engine's part.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool mIsDestroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object counts as false.
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.mIsDestroyed;
        }

        // As in Unity, a destroyed object also equals null.
        public static bool operator ==(Object x, Object y)
        {
            return (x && y) ? ReferenceEquals(x, y) : (bool)x == (bool)y;
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return this == other as Object;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Destruction happens at once here, OnDestroy included, where Unity delays it to the end
        /// of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj)
            {
                return;
            }
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                gameObject.SendMessage("OnDestroy");
                GameObject.sScene.Remove(gameObject);
                gameObject.mComponents.ForEach(component => component.mIsDestroyed = true);
            }
            obj.mIsDestroyed = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject gameObject in GameObject.sScene)
            {
                T found = gameObject.activeInHierarchy ? gameObject.GetComponent<T>() : null;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> sScene = new List<GameObject>();
        internal readonly List<Component> mComponents = new List<Component>();
        private bool mIsActive = true;
        public readonly Transform transform = new Transform();

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
            sScene.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return mIsActive; }
        }

        public void SetActive(bool value)
        {
            mIsActive = value;
        }

        /// <summary>
        /// No Awake or OnEnable is sent here, unlike Unity, which calls them as the component is
        /// added to an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            mComponents.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in mComponents)
            {
                if (component is T)
                {
                    return component as T;
                }
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            return sScene.Find(gameObject => gameObject.activeInHierarchy && gameObject.name == name);
        }

        // Calls the method of that name, private ones too, on each component, as the engine does.
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no component takes is dropped silently here, where Unity's default
            // logs an error.
            foreach (Component component in mComponents.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName
                    , BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                {
                    method.Invoke(component, method.GetParameters().Length == 0 ? null : new object[] { value });
                }
            }
        }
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

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public enum TextureFormat { ARGB32 }

    public enum FilterMode { Bilinear }

    public enum TextureWrapMode { Clamp }

    public class Texture : Object
    {
        private static int sNextTextureID;
        private readonly int mNativeTextureID = ++sNextTextureID;

        public int width;
        public int height;
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;

        public int GetNativeTextureID()
        {
            return mNativeTextureID;
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name yields a shader here, where Unity returns null for an unknown one.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Shader shader;
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public class Canvas : Component
    {
        public int sortingOrder;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, where Unity reports the real screen.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}

namespace UnityEngine.UI
{
}
