// Stand-in for Unity's UnityEngine.Playables.PlayableBehaviour, FrameData and PlayState: the callbacks a PlayableDirector makes.
namespace UnityEngine.Playables
{
    public abstract class PlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    // The callers read nothing from it; it is only passed along.
    public struct FrameData
    {
    }

    public enum PlayState
    {
        Paused,
        Playing
    }
}
