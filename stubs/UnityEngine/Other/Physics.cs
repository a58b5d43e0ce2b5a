// Stand-in for Unity's Physics, Collider, BoxCollider and Rigidbody (no engine here): a plain 2D hit test of collider boxes and trigger enters
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger { get; set; }
        protected virtual Vector3 Size => Vector3.one;
        protected virtual Vector3 Center => Vector3.zero;
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                return new Bounds(transform.position + Vector3.Scale(Center, s), Vector3.Scale(Size, s));
            }
        }

        internal bool Live => this && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        protected override Vector3 Size => size;
        protected override Vector3 Center => center;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;

        static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();

        static Physics() { EngineLoop.AfterFixedUpdate += SendTriggerEnters; }

        static bool Inside(Bounds b, Vector3 p) => p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;

        static bool Overlap(Bounds a, Bounds b) => a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float bestZ = float.PositiveInfinity;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                if (!Inside(b, ray.origin) || b.center.z >= bestZ) continue;
                bestZ = b.center.z;
                hitInfo = new RaycastHit { collider = c, point = new Vector3(ray.origin.x, ray.origin.y, b.center.z), distance = b.center.z - ray.origin.z };
            }
            return hitInfo.collider != null;
        }

        static void Send(GameObject go, string message, object arg)
        {
            try { go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // Unity's OnTriggerEnter: sent to both sides when two colliders, one a trigger or with a Rigidbody, start to overlap.
        static void SendTriggerEnters()
        {
            var all = new List<(Collider c, Bounds b, bool acts)>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.Live) all.Add((c, c.bounds, c.isTrigger || c.attachedRigidbody != null));
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            var acting = all.FindAll(x => x.acts);
            for (int i = 0; i < acting.Count; i++)
            {
                int k = all.IndexOf(acting[i]);
                for (int j = 0; j < all.Count; j++)
                {
                    if (j == k || all[j].acts && j < k || !Overlap(acting[i].b, all[j].b)) continue;
                    Collider a = acting[i].c, b = all[j].c;
                    now.Add((a, b));
                    if (!overlapping.Contains((a, b)) && !overlapping.Contains((b, a))) entered.Add((a, b));
                }
            }
            overlapping = now;
            foreach (var (a, b) in entered)
            {
                if (a.Live && b.Live) Send(a.gameObject, "OnTriggerEnter", b);
                if (a.Live && b.Live) Send(b.gameObject, "OnTriggerEnter", a);
            }
        }
    }
}
