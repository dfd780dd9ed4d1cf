// Stand-in for Unity's UnityEngine.Timeline.TimelineAsset: a PlayableAsset holding tracks; its playable runs their clips.
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineAsset : PlayableAsset
    {
        public enum MediaType
        {
            Script
        }

        [SerializeField] List<TrackAsset> m_Tracks = new List<TrackAsset>();

        // One binding per track: the track is the key a director binds, its TrackBindingType the bound type.
        public IEnumerable<PlayableBinding> outputs
        {
            get
            {
                foreach (var track in m_Tracks)
                {
                    if (track != null) yield return new PlayableBinding(track, track.bindingType);
                }
            }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var root = ScriptPlayable<TimelinePlayable>.Create(graph);
            var timeline = root.GetBehaviour();
            foreach (var track in m_Tracks)
            {
                if (track != null) timeline.AddTrack(graph, root, track, owner);
            }
            return root;
        }
    }
}
