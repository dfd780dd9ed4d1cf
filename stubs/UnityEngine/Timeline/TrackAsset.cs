// Stand-in for Unity's UnityEngine.Timeline.TrackAsset and PlayableTrack: a timeline track holding clips, and the plain track for script clips.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public abstract class TrackAsset : PlayableAsset
    {
        [SerializeField] List<TimelineClip> m_Clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips()
        {
            return m_Clips;
        }

        // The type named by the track's TrackBindingType attribute; null when it has none (it then binds a GameObject).
        internal Type bindingType
        {
            get
            {
                var attribute = GetType().GetCustomAttribute<TrackBindingTypeAttribute>(true);
                return attribute == null ? null : attribute.type;
            }
        }

        // The default mixer has no behaviour: it only holds one input per clip.
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return Playable.Create(graph, inputCount);
        }

        // A track makes no playable of its own; TimelineAsset builds its mixer and clips.
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return default(Playable);
        }
    }

    [Serializable]
    public class PlayableTrack : TrackAsset
    {
    }
}
