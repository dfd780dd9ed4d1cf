// Stand-in for Unity's UnityEngine.Physics, Ray and RaycastHit: ray casts against the enabled colliders of the loaded scenes, and trigger enters between them.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin;
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get { return m_Origin; } }
        public Vector3 direction { get { return m_Direction; } }
        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } }
        public float distance { get { return m_Distance; } }
    }

    public static class Physics
    {
        // The nearest collider the ray enters; on a miss hitInfo stays empty (no collider, distance 0).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                float distance;
                // Every enabled collider counts here, whatever its layer, whereas Unity's default
                // mask for this overload skips the Ignore Raycast layer.
                if (collider == null || !collider.enabled || !collider.IntersectRay(ray, out distance) || distance >= best) continue;
                best = distance;
                hitInfo.m_Collider = collider;
                hitInfo.m_Distance = distance;
                hitInfo.m_Point = ray.GetPoint(distance);
            }
            return hitInfo.m_Collider != null;
        }

        // Pairs of enabled colliders whose boxes overlapped in the last frame.
        static System.Collections.Generic.HashSet<(Collider, Collider)> s_Touching = new System.Collections.Generic.HashSet<(Collider, Collider)>();

        // Once a frame before Update: when two colliders start to overlap, each object's behaviours get OnTriggerEnter(the other).
        internal static void SendTriggerEnters()
        {
            var colliders = System.Array.FindAll(Object.FindObjectsOfType<Collider>(), c => c.enabled);
            var touching = new System.Collections.Generic.HashSet<(Collider, Collider)>();
            var boxes = new (Vector3 min, Vector3 max)[colliders.Length];
            for (int i = 0; i < colliders.Length; i++) colliders[i].WorldBox(out boxes[i].min, out boxes[i].max);
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    // Any two overlapping enabled colliders count, tested by their world
                    // axis-aligned boxes rather than their exact shapes; Unity sends trigger
                    // enters only when one collider is a trigger and a Rigidbody is involved.
                    if (boxes[i].max.x < boxes[j].min.x || boxes[j].max.x < boxes[i].min.x || boxes[i].max.y < boxes[j].min.y ||
                        boxes[j].max.y < boxes[i].min.y || boxes[i].max.z < boxes[j].min.z || boxes[j].max.z < boxes[i].min.z) continue;
                    touching.Add((colliders[i], colliders[j]));
                    if (s_Touching.Contains((colliders[i], colliders[j]))) continue;
                    SendTriggerEnter(colliders[i], colliders[j]);
                    SendTriggerEnter(colliders[j], colliders[i]);
                }
            s_Touching = touching;
        }

        static void SendTriggerEnter(Collider receiver, Collider other)
        {
            if (!receiver.gameObject.activeInHierarchy) return;
            foreach (Component c in receiver.gameObject.m_Components.ToArray())
                if (c is Behaviour b && !b.m_Destroyed) EngineHost.Send(b, "OnTriggerEnter", other);
        }
    }
}
