// Stand-in for Unity's UnityEngine.Collider and BoxCollider: a box in the object's space that ray casts hit and that reports trigger overlaps; no simulation.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;

        // Distance along the ray to where it enters the collider; a ray that starts inside does not hit it, as in Unity.
        internal abstract bool IntersectRay(Ray ray, out float distance);

        // The world-space axis-aligned box around the collider, for trigger overlaps.
        internal abstract void WorldBox(out Vector3 min, out Vector3 max);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            // The box's half extents and centre in world space, through the transform (so rotation and scale count).
            Matrix4x4 toWorld = Matrix4x4.LocalToWorld(transform);
            Vector3 c = toWorld.MultiplyPoint3x4(center);
            Vector3 ax = toWorld.MultiplyVector(new Vector3(size.x * 0.5f, 0f, 0f));
            Vector3 ay = toWorld.MultiplyVector(new Vector3(0f, size.y * 0.5f, 0f));
            Vector3 az = toWorld.MultiplyVector(new Vector3(0f, 0f, size.z * 0.5f));
            // A box flattened to nothing (zero size or scale) cannot be hit.
            if (System.Math.Abs(Vector3.Dot(Vector3.Cross(ax, ay), az)) < 1e-12f) return false;

            // In the box's own frame it is the cube from -1 to 1; distances along the ray are the same there.
            Matrix4x4 toBox = new Matrix4x4(new Vector4(ax.x, ax.y, ax.z, 0f), new Vector4(ay.x, ay.y, ay.z, 0f),
                                            new Vector4(az.x, az.y, az.z, 0f), new Vector4(c.x, c.y, c.z, 1f)).inverse;
            Vector3 o = toBox.MultiplyPoint3x4(ray.origin), d = toBox.MultiplyVector(ray.direction);
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            if (!Slab(o.x, d.x, ref enter, ref exit) || !Slab(o.y, d.y, ref enter, ref exit) || !Slab(o.z, d.z, ref enter, ref exit)) return false;
            if (enter < 0f) return false;
            distance = enter;
            return true;
        }

        internal override void WorldBox(out Vector3 min, out Vector3 max)
        {
            Matrix4x4 toWorld = Matrix4x4.LocalToWorld(transform);
            min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = toWorld.MultiplyPoint3x4(center + new Vector3((i & 1) == 0 ? -size.x : size.x, (i & 2) == 0 ? -size.y : size.y, (i & 4) == 0 ? -size.z : size.z) * 0.5f);
                min = new Vector3(System.Math.Min(min.x, corner.x), System.Math.Min(min.y, corner.y), System.Math.Min(min.z, corner.z));
                max = new Vector3(System.Math.Max(max.x, corner.x), System.Math.Max(max.y, corner.y), System.Math.Max(max.z, corner.z));
            }
        }

        static bool Slab(float origin, float direction, ref float enter, ref float exit)
        {
            if (System.Math.Abs(direction) < 1e-12f) return origin >= -1f && origin <= 1f;
            float t1 = (-1f - origin) / direction, t2 = (1f - origin) / direction;
            if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
            if (t1 > enter) enter = t1;
            if (t2 < exit) exit = t2;
            return enter <= exit;
        }
    }
}
