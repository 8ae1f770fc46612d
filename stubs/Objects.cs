// Stand-in for the Unity engine (not Unity's code): objects, components, assets and the engine's
// static services, as far as the scripts and a host building a scene need them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        public virtual string name { get; set; }

        private static bool IsGone(Object o) => o is null || o.m_destroyed;
        /// <summary>
        /// A destroyed object equals null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b) => IsGone(a) || IsGone(b) ? IsGone(a) && IsGone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static void Destroy(Object obj, float delay = 0) => Host.Destroy(obj, delay);
        public static GameObject Instantiate(GameObject original) => Host.Copy(original);
        public override string ToString() => $"{name} ({GetType().FullName})";
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        public int layer;
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !m_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            Host.s_objects.Add(this);
            AddComponent<Transform>();
        }

        public static GameObject Find(string name) => Host.s_objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            if (component is Transform t)
            {
                m_components.Remove(transform);
                transform = t;
            }
            m_components.Add(component);
            Host.Register(component);
            return component;
        }

        public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.m_children.SelectMany(c => c.gameObject.Tree()));

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            var tree = Tree().ToList();
            var wasActive = tree.Select(go => go.activeInHierarchy).ToList();
            activeSelf = value;
            for (int i = 0; i < tree.Count; i++)
            {
                if (tree[i].activeInHierarchy != wasActive[i])
                    Host.Activate(tree[i], value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => m_parent; set => SetParent(value); }
        public Vector3 lossyScale => m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Quaternion rotation
        {
            get => m_parent == null ? localRotation : m_parent.rotation * localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.position + m_parent.rotation * Vector3.Scale(m_parent.lossyScale, localPosition);
            set
            {
                if (m_parent == null)
                {
                    localPosition = value;
                    return;
                }
                var s = m_parent.lossyScale;
                var local = Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
                localPosition = new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
            }
        }

        /// <summary>
        /// Keeps the world position and rotation, as Unity's default does.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            var pos = position;
            var rot = rotation;
            m_parent?.m_children.Remove(this);
            m_parent = newParent;
            newParent?.m_children.Add(this);
            position = pos;
            rotation = rot;
        }
    }

    /// <summary>
    /// Has no anchors, pivot or rect size in this stub, unlike Unity's RectTransform, and places
    /// like a plain Transform.
    /// </summary>
    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        private bool m_enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                if (this is MonoBehaviour mb && mb.m_awoken && gameObject.activeInHierarchy)
                    Host.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_loaded, m_awoken, m_started;
        internal int m_order;
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Host.StopCoroutines(this);
    }

    public class Coroutine { }

    public class WaitForSeconds
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) => m_seconds = seconds;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) => (this.width, this.height) = (width, height);
    }

    public class Sprite : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public Material material;
    }

    /// <summary>
    /// Plays from Play until Stop; no sound is made.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>
    /// Orthographic along its forward: the screen's centre is on its position, and
    /// orthographicSize world units span half the screen's height.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// Takes any active, enabled camera. Unity's Camera.main picks an enabled camera tagged
        /// MainCamera, and this stub has no tags.
        /// </summary>
        public static Camera main => Host.s_objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        private float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position
            + transform.right * ((p.x - Screen.width / 2f) * UnitsPerPixel)
            + transform.up * ((p.y - Screen.height / 2f) * UnitsPerPixel)
            + transform.forward * p.z;

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position;
            return new Vector3(Vector3.Dot(d, transform.right) / UnitsPerPixel + Screen.width / 2f,
                Vector3.Dot(d, transform.up) / UnitsPerPixel + Screen.height / 2f, Vector3.Dot(d, transform.forward));
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 800 by 600 unless assigned. Unity reports the real window size, and scripts
        /// cannot set these values there.
        /// </summary>
        public static int width = 800, height = 600;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; internal set; } = 0.02f;
    }

    public static class Input
    {
        /// <summary>
        /// Screen pixels; the host sets it.
        /// </summary>
        public static Vector3 mousePosition;
    }

    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }

        /// <summary>
        /// mode is ignored and the cursor is only recorded in texture and hotspot, which Unity's
        /// Cursor does not expose.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Only sets a flag for the host, whereas Unity's Quit shuts down the player.
        /// </summary>
        public static void Quit() => Host.HasQuit = true;
    }

    public static class Debug
    {
        /// <summary>
        /// context is dropped and the message goes to standard output, while Unity writes it to its
        /// own log.
        /// </summary>
        public static void Log(object message, Object context = null) => Console.WriteLine(message);
        public static void LogError(object message, Object context = null) => Console.WriteLine("Error: " + message);
    }

    /// <summary>
    /// There is no editor, so nothing is drawn.
    /// </summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    /// <summary>
    /// These attributes are markers with no effect here. In Unity, SerializeField makes a private
    /// field saved and shown in the Inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TextArea : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenu : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        /// <summary>
        /// The item name is discarded, so no menu entry exists. Unity's ContextMenu adds the item
        /// to the component's Inspector menu.
        /// </summary>
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultExecutionOrder : Attribute
    {
        public readonly int order;
        public DefaultExecutionOrder(int order) => this.order = order;
    }
}
