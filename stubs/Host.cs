// Stand-in for the Unity engine's player loop (not Unity's code). A host (a test or the example)
// builds objects, sets their serialized fields with Set, and plays frames with Frame; this calls the
// scripts' messages in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public float ResumeAt;
        }

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_pending = new List<MonoBehaviour>();
        private static readonly List<Routine> s_routines = new List<Routine>();
        private static readonly List<(Object target, float at)> s_destroyAt = new List<(Object, float)>();
        private static readonly HashSet<(Collider, Collider)> s_overlaps = new HashSet<(Collider, Collider)>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
        private static Collider s_mouseOver;
        private static string s_sceneToLoad;
        private static bool s_playing;

        public static bool HasQuit { get; internal set; }
        public static IEnumerable<GameObject> Objects => s_objects;

        /// <summary>
        /// The inspector's part: sets a field, private or not, before Awake.
        /// </summary>
        public static T Set<T>(this T target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, Declared);
                if (info == null)
                    continue;
                info.SetValue(target, value is IConvertible && info.FieldType.IsPrimitive ? Convert.ChangeType(value, info.FieldType) : value);
                return target;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>
        /// Plays one frame: Awake and OnEnable of what was built since, Start, FixedUpdate, the
        /// physics step, Update in execution order, tweens, coroutines and due destroys.
        /// </summary>
        public static void Frame(float deltaTime = 0.02f)
        {
            s_playing = true;
            Time.deltaTime = Time.fixedDeltaTime = deltaTime;
            Time.time += deltaTime;
            var pending = s_pending.ToArray();
            s_pending.Clear();
            foreach (var behaviour in pending)
                Load(behaviour);

            var order = s_behaviours.OrderBy(b => b.m_order).ToArray();
            Run(order, null);
            Run(order, "FixedUpdate");
            StepPhysics(deltaTime);
            Run(order, "Update");
            LeanTween.Step(deltaTime);
            foreach (var routine in s_routines.ToArray())
            {
                if (Time.time >= routine.ResumeAt && s_routines.Contains(routine) && !Advance(routine))
                    s_routines.Remove(routine);
            }
            foreach (var due in s_destroyAt.Where(d => d.at <= Time.time).ToArray())
            {
                s_destroyAt.Remove(due);
                DestroyNow(due.target);
            }
            s_playing = false;
            if (s_sceneToLoad != null)
            {
                LoadScene(s_sceneToLoad);
                s_sceneToLoad = null;
            }
        }

        private static bool Ready(MonoBehaviour b) => !b.m_destroyed && b.m_awoken && b.isActiveAndEnabled;

        private static void Run(MonoBehaviour[] order, string message)
        {
            foreach (var behaviour in order.Where(Ready))
            {
                if (!behaviour.m_started)
                {
                    behaviour.m_started = true;
                    Send(behaviour, "Start");
                }
                if (message != null && Ready(behaviour))
                    Send(behaviour, message);
            }
        }

        private static void StepPhysics(float deltaTime)
        {
            var colliders = Colliders();
            // Bodies move only by their velocity, slowed by drag. Unlike Unity, no gravity is
            // added, and non-trigger colliders never push each other or receive OnCollision
            // messages.
            foreach (var body in s_objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Rigidbody>()).Where(b => b != null && !b.isKinematic))
            {
                body.velocity *= Math.Max(0, 1 - body.drag * deltaTime);
                body.transform.position += body.velocity * deltaTime;
            }

            foreach (var trigger in colliders.Where(c => c.isTrigger))
            {
                foreach (var other in colliders.Where(c => c != trigger && (c.attachedRigidbody != null || trigger.attachedRigidbody != null)))
                {
                    if (!trigger.bounds.Intersects(other.bounds))
                        s_overlaps.Remove((trigger, other));
                    else if (s_overlaps.Add((trigger, other)))
                        SendToObject(trigger.gameObject, "OnTriggerEnter", other);
                }
            }

            var camera = Camera.main;
            var over = camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out var hit) ? hit.collider : null;
            // Only OnMouseEnter is sent. Unity also sends OnMouseExit, OnMouseOver and the
            // OnMouseDown family, none of which arrive here.
            if (over != null && over != s_mouseOver)
                SendToObject(over.gameObject, "OnMouseEnter");
            s_mouseOver = over;
        }

        internal static List<Collider> Colliders() =>
            s_objects.Where(go => go.activeInHierarchy).SelectMany(go => go.m_components.OfType<Collider>()).ToList();

        private static void SendToObject(GameObject target, string message, params object[] args)
        {
            foreach (var behaviour in target.m_components.OfType<MonoBehaviour>().ToArray().Where(Ready))
                Send(behaviour, message, args);
        }

        /// <summary>
        /// Calls a message, public or private, declared on the class or the nearest base class; an
        /// exception is logged and play goes on, as in Unity.
        /// </summary>
        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!s_messages.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(message, Declared);
                s_messages[key] = method;
            }
            try
            {
                method?.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Register(Component component)
        {
            for (var type = component.GetType(); type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(Declared).Where(f => f.FieldType == typeof(UnityEvent) && f.GetValue(component) == null))
                {
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        field.SetValue(component, new UnityEvent());
                }
            }
            if (component is MonoBehaviour behaviour)
            {
                behaviour.m_order = behaviour.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;
                s_behaviours.Add(behaviour);
                if (s_playing)
                    Load(behaviour);
                else
                    s_pending.Add(behaviour);
            }
        }

        private static void Load(MonoBehaviour behaviour)
        {
            behaviour.m_loaded = true;
            Wake(behaviour);
        }

        private static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.m_loaded || behaviour.m_destroyed || !behaviour.gameObject.activeInHierarchy)
                return;
            if (!behaviour.m_awoken)
            {
                behaviour.m_awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.m_destroyed && behaviour.gameObject.activeInHierarchy)
                Send(behaviour, "OnEnable");
        }

        internal static void Activate(GameObject target, bool active)
        {
            foreach (var behaviour in target.m_components.OfType<MonoBehaviour>().ToArray())
            {
                if (active)
                {
                    Wake(behaviour);
                    continue;
                }
                if (behaviour.m_awoken && behaviour.enabled)
                    Send(behaviour, "OnDisable");
                StopCoroutines(behaviour);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { Owner = owner, Body = body };
            if (Advance(routine))
                s_routines.Add(routine);
            return new Coroutine();
        }

        private static bool Advance(Routine routine)
        {
            if (!routine.Body.MoveNext())
                return false;
            // Only WaitForSeconds delays a coroutine. Any other yielded value, such as a Coroutine
            // or WaitForEndOfFrame, resumes it next frame, whereas Unity waits for a yielded
            // Coroutine to finish.
            routine.ResumeAt = routine.Body.Current is WaitForSeconds wait ? Time.time + wait.m_seconds : 0;
            return true;
        }

        internal static void StopCoroutines(MonoBehaviour owner) => s_routines.RemoveAll(r => ReferenceEquals(r.Owner, owner));

        internal static void Destroy(Object target, float delay)
        {
            // A zero delay destroys at once, within the caller's frame. Unity's Destroy instead
            // waits until after the current Update loop.
            if (delay > 0)
                s_destroyAt.Add((target, Time.time + delay));
            else
                DestroyNow(target);
        }

        private static void DestroyNow(Object target)
        {
            // Destroyed scripts receive neither OnDisable nor OnDestroy here, unlike in Unity.
            if (target is null || target.m_destroyed)
                return;
            if (target is GameObject go)
            {
                foreach (var dead in go.Tree().ToList())
                {
                    s_objects.Remove(dead);
                    dead.m_components.ForEach(Forget);
                    dead.m_destroyed = true;
                }
                go.transform.m_parent?.m_children.Remove(go.transform);
            }
            else if (target is Component component)
            {
                component.gameObject.m_components.Remove(component);
                Forget(component);
            }
            target.m_destroyed = true;
        }

        private static void Forget(Component component)
        {
            component.m_destroyed = true;
            if (component is MonoBehaviour behaviour)
            {
                s_behaviours.Remove(behaviour);
                s_pending.Remove(behaviour);
                StopCoroutines(behaviour);
            }
        }

        /// <summary>
        /// Copies the object with its components, which wake as new ones do.
        /// </summary>
        internal static GameObject Copy(GameObject original)
        {
            var copy = new GameObject(original.name + "(Clone)") { layer = original.layer };
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            copy.SetActive(original.activeSelf);
            foreach (var component in original.m_components.Where(c => !(c is Transform)).ToList())
            {
                var clone = component.Clone();
                if (clone is MonoBehaviour behaviour)
                    behaviour.m_loaded = behaviour.m_awoken = behaviour.m_started = false;
                copy.Attach(clone);
            }
            return copy;
        }

        internal static void LoadScene(string sceneName)
        {
            // Outside a frame, the scene changes at once. Unity's LoadScene completes in the next
            // frame in either case.
            if (s_playing)
            {
                s_sceneToLoad = sceneName;
                return;
            }
            s_objects.ToList().ForEach(DestroyNow);
            s_destroyAt.Clear();
            s_overlaps.Clear();
            SceneManager.s_active = new Scene { name = sceneName };
        }
    }
}
