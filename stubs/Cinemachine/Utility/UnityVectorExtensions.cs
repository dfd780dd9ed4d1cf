// Stand-in for Cinemachine's Cinemachine.Utility.UnityVectorExtensions: the vector helpers UnityQuaternionExtensions calls.
using System;
using UnityEngine;

namespace Cinemachine.Utility
{
    public static class UnityVectorExtensions
    {
        const float Epsilon = 0.0001f;

        public static bool AlmostZero(this Vector3 v)
        {
            return v.x * v.x + v.y * v.y + v.z * v.z < Epsilon * Epsilon;
        }

        // Removes the part of the vector along the (unit) plane normal.
        public static Vector3 ProjectOntoPlane(this Vector3 vector, Vector3 planeNormal)
        {
            float d = Vector3.Dot(vector, planeNormal);
            return new Vector3(vector.x - d * planeNormal.x, vector.y - d * planeNormal.y, vector.z - d * planeNormal.z);
        }

        // The angle in degrees from one vector to another, negative when their cross product points against refNormal.
        public static float SignedAngle(this Vector3 from, Vector3 to, Vector3 refNormal)
        {
            double lengths = Math.Sqrt(Vector3.Dot(from, from) * (double)Vector3.Dot(to, to));
            if (lengths < 1e-15) return 0f;
            double cos = Math.Max(-1d, Math.Min(1d, Vector3.Dot(from, to) / lengths));
            float angle = (float)(Math.Acos(cos) * 180d / Math.PI);
            float cx = from.y * to.z - from.z * to.y;
            float cy = from.z * to.x - from.x * to.z;
            float cz = from.x * to.y - from.y * to.x;
            return cx * refNormal.x + cy * refNormal.y + cz * refNormal.z < 0f ? -angle : angle;
        }
    }
}
