// Stand-in for Unity's UnityEngine.Timeline.TimelineClip: a span of a track (start and duration in seconds) playing a PlayableAsset.
using System;

namespace UnityEngine.Timeline
{
    [Serializable]
    public class TimelineClip
    {
        public double start;
        public double duration;
        public Object asset;
        public string displayName;

        public double end { get { return start + duration; } }
    }
}
