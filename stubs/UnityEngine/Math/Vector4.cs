// Stand-in for Unity's UnityEngine.Vector4: a 4D vector (Cinemachine normalizes quaternions with it; matrix columns).
namespace UnityEngine
{
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z + w * w); } }

        // As in Unity, a vector too short to have a direction normalizes to zero.
        public Vector4 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? new Vector4(x / m, y / m, z / m, w / m) : new Vector4(0f, 0f, 0f, 0f);
            }
        }
    }
}
