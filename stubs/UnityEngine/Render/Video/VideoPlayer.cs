// Stand-in for Unity's UnityEngine.Video.VideoPlayer and VideoClip: prepares in a frame, plays for the clip's length in game time, then raises loopPointReached; nothing is shown.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length = VideoPlayer.DefaultLength;
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        // Seconds played when no clip is set.
        internal const double DefaultLength = 3;

        public VideoClip clip;
        public event EventHandler loopPointReached;

        private int m_PrepareFrame = -1;
        private bool m_IsPrepared;
        private bool m_IsPlaying;
        private double m_Time;

        public bool isPrepared => m_IsPrepared;

        // Ready from the next frame on.
        public void Prepare()
        {
            if (!m_IsPrepared && m_PrepareFrame < 0) m_PrepareFrame = Time.frameCount;
        }

        // Playing an unprepared video prepares it first, as in Unity.
        public void Play()
        {
            Prepare();
            m_IsPlaying = true;
        }

        void Update()
        {
            if (!m_IsPrepared && m_PrepareFrame >= 0 && Time.frameCount > m_PrepareFrame) m_IsPrepared = true;
            if (!m_IsPlaying || !m_IsPrepared) return;

            m_Time += Time.deltaTime;
            double length = clip != null ? clip.length : DefaultLength;
            if (m_Time >= length)
            {
                // A video that does not loop stops at its end.
                m_IsPlaying = false;
                m_Time = 0;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
