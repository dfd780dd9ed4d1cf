// Stand-in for Unity's AudioClip, AudioSource and AudioListener: they keep their values; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        private bool m_IsPlaying;
        private AudioClip m_LastOneShot;
        private float m_LastOneShotVolume;

        public void Play()
        {
            m_IsPlaying = true;
        }

        public void Stop()
        {
            m_IsPlaying = false;
        }

        /// <summary>A one-shot does not change what the source is playing; it is only recorded.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            m_LastOneShot = clip;
            m_LastOneShotVolume = volumeScale;
        }
    }

    public class AudioListener : Behaviour
    {
    }
}
