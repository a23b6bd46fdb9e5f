// Stand-in for UnityEngine's Physics, Ray, RaycastHit, colliders and Rigidbody (the engine can't run here): taps pick, bounds overlap triggers.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return (object)collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        /// <summary>Hits the collider the host tapped (Host.Tap) while it is alive and active; nothing else.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Hit(ray.origin, -1, out hitInfo); }

        /// <summary>
        /// Direction and maxDistance are ignored. Any tapped collider on a layer in layerMask
        /// counts, whereas Unity reports only colliders the ray crosses within maxDistance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Hit(origin, layerMask, out hitInfo);
        }

        static bool Hit(Vector3 origin, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Collider c = Runtime.tapped;
            // Unlike Unity, a disabled collider can still be hit, and point is its transform
            // position rather than a point on its surface.
            if (c == null || c.gameObject == null || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) return false;
            hitInfo.collider = c;
            hitInfo.point = c.transform.position;
            hitInfo.distance = (hitInfo.point - origin).magnitude;
            return true;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>World axis-aligned box: centre and half size.</summary>
        internal virtual void WorldBox(out Vector3 center, out Vector3 half)
        {
            center = transform.position;
            half = new Vector3(0f, 0f, 0f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = new Vector3(0f, 0f, 0f);
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override void WorldBox(out Vector3 c, out Vector3 half)
        {
            c = transform.TransformPoint(center);
            Vector3 s = Transform.Mul(size, transform.lossyScale);
            half = new Vector3(Math.Abs(s.x) / 2f, Math.Abs(s.y) / 2f, Math.Abs(s.z) / 2f);
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;

        internal override void WorldBox(out Vector3 c, out Vector3 half)
        {
            c = transform.position;
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            half = new Vector3(r, r, r);
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
    }
}
