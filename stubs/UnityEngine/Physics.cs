// Stand-in for the Unity engine: box colliders, rigidbodies, collision messages and raycasts,
// with world axis-aligned boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        /// <summary>
        /// Transform scale and rotation are not applied to the box in this stub, whereas Unity
        /// scales size by the object's scale and turns the box with it.
        /// </summary>
        internal Vector3 min => transform.position + center - size / 2;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, torque;
        public float mass = 1;
        public bool useGravity = true, freezeRotation;
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
        /// <summary>Kept, not simulated.</summary>
        public void AddRelativeTorque(Vector3 t) => torque += t;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Vector3 point;
    }

    public static class Physics
    {
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>(), ignoredPairs = new HashSet<(int, int)>();
        static HashSet<(int, int)> contacts = new HashSet<(int, int)>();

        static (int, int) Key(int a, int b) => a < b ? (a, b) : (b, a);

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) ignoredLayers.Add(Key(layer1, layer2));
            else ignoredLayers.Remove(Key(layer1, layer2));
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignoredLayers.Contains(Key(layer1, layer2));
        public static void IgnoreCollision(Collider collider1, Collider collider2) => ignoredPairs.Add(Key(collider1.id, collider2.id));

        internal static void Reset() { ignoredLayers.Clear(); ignoredPairs.Clear(); contacts.Clear(); }

        /// <summary>Moves the rigidbodies, then sends OnCollisionEnter for each pair that starts to overlap.</summary>
        internal static void Step()
        {
            // Only velocity moves the bodies here; gravity, mass and forces are not simulated,
            // unlike Unity, which applies gravity when useGravity is set.
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
                rb.transform.position += rb.velocity * Time.fixedDeltaTime;
            var cols = Object.FindObjectsOfType<BoxCollider>();
            var now = new HashSet<(int, int)>();
            var hits = new List<(BoxCollider, BoxCollider)>();
            foreach (var a in cols)
            {
                if (a.GetComponent<Rigidbody>() == null) continue;
                Vector3 amin = a.min, amax = amin + a.size;
                foreach (var b in cols)
                {
                    if (ReferenceEquals(a.gameObject, b.gameObject) || ignoredLayers.Contains(Key(a.gameObject.layer, b.gameObject.layer))
                        || ignoredPairs.Contains(Key(a.id, b.id))) continue;
                    Vector3 bmin = b.min, bmax = bmin + b.size;
                    if (amin.x >= bmax.x || bmin.x >= amax.x || amin.y >= bmax.y || bmin.y >= amax.y || amin.z >= bmax.z || bmin.z >= amax.z) continue;
                    var key = Key(a.id, b.id);
                    // Only the first step of an overlap sends a message; there is no
                    // OnCollisionStay or OnCollisionExit as in Unity.
                    if (now.Add(key) && !contacts.Contains(key)) hits.Add((a, b));
                }
            }
            contacts = now;
            foreach (var (a, b) in hits)
            {
                a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject });
                b.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject });
            }
        }

        /// <summary>The nearest collider that the ray hits within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool found = false;
            // A box that contains the ray origin is hit at distance 0 in this stub, whereas Unity
            // does not detect colliders the ray starts inside.
            foreach (var c in Object.FindObjectsOfType<BoxCollider>())
            {
                Vector3 min = c.min, max = min + c.size;
                float near = 0, far = maxDistance;
                if (!Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far)
                    || !Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)
                    || !Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far)) continue;
                maxDistance = near;
                found = true;
                hitInfo = new RaycastHit { transform = c.transform, point = ray.origin + ray.direction * near };
            }
            return found;
        }

        static bool Slab(float origin, float dir, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(dir) < 1e-9f) return origin >= min && origin <= max;
            float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }
}
