using UnityEngine;

namespace Cinemachine.Utility
{
    /// <summary>
    /// Quaternion math utilities.
    /// </summary>
    public static class UnityQuaternionExtensions
    {
        /// <summary>
        /// Spherically interpolate between 2 quaternions, around a designated 'up' vector.
        /// </summary>
        /// <param name="qA">First quaternion</param>
        /// <param name="qB">Second quaternion</param>
        /// <param name="t">Interpolation factor, in range [0,1]</param>
        /// <param name="up">The designated 'up', used as the axis of rotation</param>
        public static Quaternion SlerpWithReferenceUp(Quaternion qA, Quaternion qB, float t, Vector3 up)
        {
            var alignA = (qA * Vector3.forward).ProjectOntoPlane(up);
            var alignB = (qB * Vector3.forward).ProjectOntoPlane(up);
            // If either forward lies along up, it has no heading on the plane to align to, so
            // plain slerp is used instead.
            if (alignA.AlmostZero() || alignB.AlmostZero())
                return Quaternion.Slerp(qA, qB, t);

            // Both rotations are expressed relative to A's heading about up, so LerpAngle takes
            // the short way per axis (350 to 10 passes through 0, not 180).
            var refUp = Quaternion.LookRotation(alignA, up);
            var qLocalA = Quaternion.Inverse(refUp) * qA;
            var qLocalB = Quaternion.Inverse(refUp) * qB;
            var euler = qLocalA.eulerAngles;
            var euler2 = qLocalB.eulerAngles;
            return refUp * Quaternion.Euler(
                Mathf.LerpAngle(euler.x, euler2.x, t),
                Mathf.LerpAngle(euler.y, euler2.y, t),
                Mathf.LerpAngle(euler.z, euler2.z, t));
        }

        /// <summary>
        /// Normalize a quaternion
        /// </summary>
        /// <param name="q">The quaternion to normalize</param>
        /// <returns>The normalized quaternion</returns>
        public static Quaternion Normalized(this Quaternion q)
        {
            // Normalizes the four components as one 4D vector, so the result has unit length.
            var v = new Vector4(q.x, q.y, q.z, q.w).normalized;
            return new Quaternion(v.x, v.y, v.z, v.w);
        }

        /// <summary>
        /// Get the rotations, first about the up vector, then about the rotated right vector,
        /// needed to turn the orientation's forward towards the given direction.
        /// </summary>
        /// <param name="orient">The current orientation</param>
        /// <param name="lookAtDir">The direction to look in</param>
        /// <param name="worldUp">The world up</param>
        /// <returns>Pitch (x) and heading (y), in degrees</returns>
        public static Vector2 GetCameraRotationToTarget(
            this Quaternion orient, Vector3 lookAtDir, Vector3 worldUp)
        {
            // A zero direction has no angle to turn to, so no rotation is returned.
            if (lookAtDir.AlmostZero())
                return Vector2.zero;

            // Work in local space
            var toLocal = Quaternion.Inverse(orient);
            // In orient's own frame, Vector3.forward is the current facing, which the angle math
            // below relies on.
            var localUp = toLocal * worldUp;
            lookAtDir = toLocal * lookAtDir;

            var heading = 0f; // Degrees
            var hvec = lookAtDir.ProjectOntoPlane(localUp);
            if (!hvec.AlmostZero())
            {
                // Get current heading vector (look dir projected onto horizontal plane)
                var currentHeading = Vector3.forward.ProjectOntoPlane(localUp);

                // If current dir on horizontal plane is too small, then disable roll navigation
                if (currentHeading.AlmostZero()) 
                {
                    // Couldn't get a good reference heading, so take 180 degrees roll as zero heading.
                    if (Vector3.Dot(Vector3.forward, localUp) > 0)  // hmm, it wants to dive
                        currentHeading = Vector3.down.ProjectOntoPlane(localUp);
                    else
                        currentHeading = Vector3.up.ProjectOntoPlane(localUp);
                }

                // Get the heading delta
                heading = currentHeading.SignedAngle(hvec, localUp);
            }

			// Pitch is measured after the heading is applied, about the turned right axis,
			// matching the order in the summary.
			var headingRot = Quaternion.AngleAxis(heading, localUp);  // heading
            var pitch = (headingRot * Vector3.forward).SignedAngle(lookAtDir, headingRot * Vector3.right);
            return new Vector2(pitch, heading);
		}

        /// <summary>
        /// Applies an orientation by rotating around world axes, rather than the rotation's own axes.  
        /// Heading (y axis) is first, then pitch (x axis).
        /// </summary>
        /// <returns>Orientation with new rotation applied</returns>
        public static Quaternion ApplyCameraRotation(
            this Quaternion orient, Vector2 rot, Vector3 worldUp)
        {
            // Pitch is multiplied on the right (local right axis) and heading on the left (world
            // up), so the heading axis never tilts with pitch.
            var pitchRot = Quaternion.AngleAxis(rot.x, Vector3.right);
            return Quaternion.AngleAxis(rot.y, worldUp) * (orient * pitchRot);
        }
    }
}
