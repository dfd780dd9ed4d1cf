// Stand-in for Unity's UnityEngine.AnimationClip: a blank placeholder with a length in seconds and a loop flag.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1f;
        public bool isLooping;
    }
}
