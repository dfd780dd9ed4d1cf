// Stand-in for Unity's UnityEngine.AnimationCurve, Keyframe and WrapMode: keys joined by cubic Hermite segments.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's WrapMode also has Default, Once and ClampForever; only these three exist here, with
    /// Unity's numbers for them.
    /// </summary>
    public enum WrapMode
    {
        Clamp = 1,
        Loop = 2,
        PingPong = 4
    }

    /// <summary>
    /// Unity's Keyframe also carries in and out weights and a weighted mode; none exist here, so
    /// every segment is evaluated unweighted.
    /// </summary>
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [System.Serializable]
    public class AnimationCurve
    {
        [SerializeField] private List<Keyframe> m_Keys = new List<Keyframe>();
        [SerializeField] private WrapMode m_PreWrapMode = WrapMode.Clamp;
        [SerializeField] private WrapMode m_PostWrapMode = WrapMode.Clamp;

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys)
        {
            foreach (var k in keys) AddKey(k);
        }

        /// <summary>
        /// Read-only here, whereas in Unity assigning keys replaces the whole set.
        /// </summary>
        public Keyframe[] keys { get { return m_Keys.ToArray(); } }
        public WrapMode preWrapMode { get { return m_PreWrapMode; } set { m_PreWrapMode = value; } }
        public WrapMode postWrapMode { get { return m_PostWrapMode; } set { m_PostWrapMode = value; } }

        // Keys stay sorted by time; a key at a time already taken is refused (-1), as in Unity.
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
            if (i < m_Keys.Count && m_Keys[i].time == key.time) return -1;
            m_Keys.Insert(i, key);
            return i;
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_Keys[0].value;

            float start = m_Keys[0].time, end = m_Keys[n - 1].time, length = end - start;
            if (time < start) time = Wrap(time, start, length, m_PreWrapMode);
            else if (time > end) time = Wrap(time, start, length, m_PostWrapMode);

            int seg = 0;
            while (seg < n - 2 && time > m_Keys[seg + 1].time) seg++;
            Keyframe k0 = m_Keys[seg], k1 = m_Keys[seg + 1];
            float dt = k1.time - k0.time;
            // An infinite tangent makes the segment a step, held at the first key.
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return time < k1.time ? k0.value : k1.value;

            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * m0
                 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * m1;
        }

        // Brings a time outside the keys back onto them by the given wrap mode.
        static float Wrap(float time, float start, float length, WrapMode mode)
        {
            if (length <= 0f) return start;
            if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, length);
            if (mode == WrapMode.PingPong)
            {
                float t = Mathf.Repeat(time - start, length * 2f);
                return start + (t > length ? length * 2f - t : t);
            }
            return Mathf.Clamp(time, start, start + length);
        }
    }
}
