// Stand-in for Unity's modules (not Unity's code): events, UI, TextMeshPro, navigation, timelines
// and scene loading, as far as the scripts use them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_calls.Add(call);

        public void Invoke()
        {
            foreach (var call in m_calls.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1;
        public Sprite sprite;
    }

    public class Button : MonoBehaviour { }
}

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text;
        public Color color = Color.white;
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        /// <summary>
        /// The host's part, the baked mesh: a flat walkable rectangle at its centre's height.
        /// </summary>
        public static Bounds area;

        /// <summary>
        /// areaMask is ignored in this stub, and the mesh is one flat box. Unity samples only the
        /// masked areas of its baked mesh.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            var point = area.ClosestPoint(sourcePosition);
            point.y = area.center.y;
            hit = new NavMeshHit { position = point };
            return Vector3.Distance(point, sourcePosition) <= maxDistance;
        }
    }

    /// <summary>
    /// Moves straight toward its destination at its speed, facing where it goes.
    /// </summary>
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f;
        public int areaMask = NavMesh.AllAreas;
        public Vector3 velocity { get; private set; }
        public Vector3 destination { get; private set; }
        private bool m_hasPath;
        public bool isOnNavMesh => NavMesh.SamplePosition(transform.position, out _, 0.1f, areaMask);

        /// <summary>
        /// Always returns true, and Update then moves in a straight line with no path search. Unity
        /// returns false when the destination cannot be requested and routes around obstacles.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            m_hasPath = true;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_hasPath = false;
            return true;
        }

        private void Update()
        {
            velocity = Vector3.zero;
            if (!m_hasPath || !isOnNavMesh)
                return;
            var toGo = destination - transform.position;
            var move = toGo.magnitude <= speed * Time.deltaTime ? toGo : toGo.normalized * speed * Time.deltaTime;
            m_hasPath = move != toGo;
            transform.position += move;
            velocity = move / Time.deltaTime;
            if (move.x != 0 || move.z != 0)
                transform.rotation = Quaternion.AngleAxis((float)(Math.Atan2(move.x, move.z) * 180 / Math.PI), Vector3.up);
        }
    }
}

namespace UnityEngine.Playables
{
    public class PlayableAsset : ScriptableObject
    {
        public double duration;
    }

    /// <summary>
    /// Plays for its asset's duration, then stops and raises stopped.
    /// </summary>
    public class PlayableDirector : MonoBehaviour
    {
        public PlayableAsset playableAsset;
        public double time;
        private bool m_playing;
        public double duration => playableAsset != null ? playableAsset.duration : 0;
        public event Action<PlayableDirector> stopped;

        public void Play()
        {
            time = 0;
            m_playing = true;
        }

        public void Stop()
        {
            m_playing = false;
            stopped?.Invoke(this);
        }

        private void Update()
        {
            if (m_playing && (time += Time.deltaTime) >= duration)
                Stop();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static Scene s_active = new Scene { name = "Main" };
        public static Scene GetActiveScene() => s_active;

        /// <summary>
        /// Unloads every object (there are no scene files); during a frame, at its end.
        /// </summary>
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);
    }
}
