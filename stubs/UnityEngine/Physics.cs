// Stand-in for Unity's physics: Rigidbody (velocity, drag, constraints; no gravity, no collision response), box colliders,
// line and ray casts, sphere overlap, and OnCollisionEnter / OnCollisionExit when colliders start and stop touching.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public RigidbodyConstraints constraints;

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
        }

        /// <summary>
        /// Adds force times the fixed step straight to velocity, so every body behaves as if its
        /// mass were 1; Unity divides the force by the body's mass.
        /// </summary>
        public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    // Its bounds are the axis-aligned box around the turned box.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        public override Bounds bounds
        {
            get
            {
                Quaternion r = transform.rotation;
                Vector3 a = r * new Vector3(size.x, 0f, 0f), b = r * new Vector3(0f, size.y, 0f), c = r * new Vector3(0f, 0f, size.z);
                var extent = new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
                return new Bounds(transform.TransformPoint(center), extent);
            }
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Vector3 normal;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int bits) { return new LayerMask { value = bits }; }
    }

    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; private set; }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit)
        {
            return Raycast(new Ray(start, end - start), out hit, Vector3.Distance(start, end));
        }

        // The nearest collider on the ray, leaving out the one that the ray starts inside.
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = default(RaycastHit);
            bool found = false;
            foreach (Collider c in Engine.All<Collider>())
            {
                // Each collider is tested by its axis-aligned bounds, so a turned box is also hit
                // in the empty corners of that box; Unity tests the collider's own shape.
                if (Enter(c.bounds, ray, distance, out float d, out Vector3 normal))
                {
                    distance = d;
                    found = true;
                    hit = new RaycastHit { transform = c.transform, normal = normal };
                }
            }
            return found;
        }

        static bool Enter(Bounds b, Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            float far = maxDistance;
            bool inside = true;
            Vector3 min = b.min, max = b.max;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], dir = ray.direction[i];
                if (o <= min[i] || o >= max[i]) inside = false;
                if (Math.Abs(dir) < 1e-8f)
                {
                    if (o < min[i] || o > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o) / dir, t2 = (max[i] - o) / dir, side = -1f;
                if (t1 > t2)
                {
                    float swap = t1; t1 = t2; t2 = swap;
                    side = 1f;
                }
                if (t1 > distance)
                {
                    distance = t1;
                    normal = new Vector3(i == 0 ? side : 0f, i == 1 ? side : 0f, i == 2 ? side : 0f);
                }
                far = Math.Min(far, t2);
                if (distance > far) return false;
            }
            return !inside;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            // The sphere is measured against axis-aligned bounds, not the collider's shape as in
            // Unity.
            return Engine.All<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Distance(c.bounds, position) <= radius).ToArray();
        }

        static float Distance(Bounds b, Vector3 p)
        {
            Vector3 min = b.min, max = b.max;
            var closest = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
            return Vector3.Distance(closest, p);
        }

        static bool Touching(Bounds a, Bounds b)
        {
            const float skin = 0.01f;
            for (int i = 0; i < 3; i++)
            {
                if (a.min[i] > b.max[i] + skin || b.min[i] > a.max[i] + skin) return false;
            }
            return true;
        }

        // One fixed step: bodies move by their velocity, then contacts that start or end are reported to both objects.
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Engine.All<Rigidbody>())
            {
                if ((body.constraints & RigidbodyConstraints.FreezeAll) == RigidbodyConstraints.FreezeAll) continue;
                body.velocity *= Math.Max(0f, 1f - body.drag * dt);
                body.transform.position += body.velocity * dt;
            }
            Collider[] solid = Engine.All<Collider>().Where(c => !c.isTrigger).OrderBy(c => c.id).ToArray();
            Bounds[] box = solid.Select(c => c.bounds).ToArray();
            bool[] moving = solid.Select(c => c.rigidbody != null).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < solid.Length; i++)
            {
                for (int j = i + 1; j < solid.Length; j++)
                {
                    if ((moving[i] || moving[j]) && Touching(box[i], box[j])) now.Add((solid[i], solid[j]));
                }
            }
            foreach (var pair in now.Where(p => !contacts.Contains(p)).ToList()) Report("OnCollisionEnter", pair);
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList()) Report("OnCollisionExit", pair);
            contacts = now;
        }

        static void Report(string message, (Collider, Collider) pair)
        {
            GameObject a = pair.Item1.gameObject, b = pair.Item2.gameObject;
            if (!a.destroyed && a.activeInHierarchy) a.SendMessage(message, new Collision(b));
            if (!b.destroyed && b.activeInHierarchy) b.SendMessage(message, new Collision(a));
        }
    }
}
