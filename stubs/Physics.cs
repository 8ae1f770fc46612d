// Stand-in for the Unity engine (not Unity's code): box colliders, rigidbodies without gravity or
// collision response, raycasts and layers.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);
    }

    /// <summary>
    /// Axis-aligned: the transform's rotation is not applied.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds => new Bounds(transform.position + Vector3.Scale(transform.lossyScale, center), Vector3.Scale(transform.lossyScale, size));
    }

    /// <summary>
    /// Moves by its velocity at each physics step unless kinematic; mass 1, no gravity.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float drag;
        public void AddForce(Vector3 force) => velocity += force * Time.fixedDeltaTime;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>
        /// The nearest collider, trigger or not, that the ray enters within maxDistance on a layer of
        /// the mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            foreach (var collider in Host.Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                if (Enter(ray, collider.bounds, out float t) && t <= maxDistance && (!found || t < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = collider };
                }
            }
            return found;
        }

        private static bool Enter(Ray ray, Bounds box, out float near)
        {
            near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < box.min[i] || o > box.max[i])
                        return false;
                    continue;
                }
                float t1 = (box.min[i] - o) / d, t2 = (box.max[i] - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near >= 0;
        }
    }

    public struct LayerMask
    {
        private static readonly string[] s_names = new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" }.Concat(new string[26]).ToArray();
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_names, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));

        /// <summary>
        /// The host's part: names layers 8 to 31, as the project's Tags and Layers settings do.
        /// </summary>
        public static void SetLayerName(int layer, string layerName) => s_names[layer] = layerName;
    }
}
