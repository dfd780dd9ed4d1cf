// Stand-in for Unity's UnityEngine.Physics, Ray and RaycastHit: ray casts against the enabled colliders of the loaded scenes.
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
                if (collider == null || !collider.enabled || !collider.IntersectRay(ray, out distance) || distance >= best) continue;
                best = distance;
                hitInfo.m_Collider = collider;
                hitInfo.m_Distance = distance;
                hitInfo.m_Point = ray.GetPoint(distance);
            }
            return hitInfo.m_Collider != null;
        }
    }
}
