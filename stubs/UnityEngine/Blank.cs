// Stands in for the Unity engine's rendering, animation, particles, Java bridge and inspector attributes:
// they keep what is set and draw, play or call nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1136; } }
        public static int height { get { return 640; } }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera tagged MainCamera in the scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject r in EngineHost.roots.ToArray())
                    foreach (Camera c in r.GetComponentsInChildren<Camera>())
                        if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }

        /// <summary>Orthographic projection onto the screen, centred on the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position);
            float unit = Screen.height / (2 * orthographicSize);
            return new Vector3(Screen.width / 2f + p.x * unit, Screen.height / 2f + p.y * unit, p.z);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }
        public void Play(bool withChildren = true) { isPlaying = true; }
        public void Stop(bool withChildren = true) { isPlaying = false; }
        public void Clear(bool withChildren = true) { }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled = true;
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>No physics: the shape is kept and never hit.</summary>
    public class CapsuleCollider : Component
    {
        public Vector3 center;
        public float height;
    }

    public class AnimationClip : Object { }

    /// <summary>Has no clips, so nothing plays.</summary>
    public class Animation : Behaviour
    {
        public bool Play(string animation) { return false; }
    }

    [Serializable]
    public class AnimationCurve
    {
        List<Vector2> keys = new List<Vector2>();

        /// <summary>Adds a key in time order and returns its index.</summary>
        public int AddKey(float time, float value)
        {
            int i = keys.FindIndex(k => k.x > time);
            if (i < 0) i = keys.Count;
            keys.Insert(i, new Vector2(time, value));
            return i;
        }
    }

    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    public delegate void AndroidJavaRunnable();

    /// <summary>The phone's Java side: there is none here, so calls do nothing.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.UI
{
    /// <summary>Only named by using lines in the project; nothing from it is used.</summary>
    public abstract class Graphic : Behaviour { }
}
