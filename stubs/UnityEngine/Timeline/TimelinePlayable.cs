// Stand-in for Unity Timeline's root playable: turns the timeline's time into clip activity and behaviour callbacks.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    internal sealed class TimelinePlayable : PlayableBehaviour
    {
        sealed class RuntimeClip
        {
            public TimelineClip clip;
            public Playable playable;
            public int input;
            public bool playing;
        }

        sealed class RuntimeTrack
        {
            public TrackAsset track;
            public Playable mixer;
            public readonly List<RuntimeClip> clips = new List<RuntimeClip>();
        }

        readonly List<RuntimeTrack> m_Tracks = new List<RuntimeTrack>();

        // The end of the last clip, in seconds.
        internal double duration;

        // The track's mixer gets one input per clip; each clip asset makes its playable (weight 0 until time enters the clip).
        internal void AddTrack(PlayableGraph graph, Playable root, TrackAsset track, GameObject owner)
        {
            var clips = new List<TimelineClip>();
            foreach (var clip in track.GetClips())
            {
                if (clip != null && clip.asset is PlayableAsset) clips.Add(clip);
            }
            var runtime = new RuntimeTrack { track = track, mixer = track.CreateTrackMixer(graph, owner, clips.Count) };
            root.node.Connect(root.GetInputCount(), runtime.mixer.node);
            for (int i = 0; i < clips.Count; i++)
            {
                var playable = ((PlayableAsset)clips[i].asset).CreatePlayable(graph, owner);
                if (playable.node == null) continue;
                runtime.mixer.node.Connect(i, playable.node);
                runtime.mixer.SetInputWeight(i, 0f);
                runtime.clips.Add(new RuntimeClip { clip = clips[i], playable = playable, input = i });
                duration = Math.Max(duration, clips[i].end);
            }
            m_Tracks.Add(runtime);
        }

        // Clips that time left are paused, clips it entered are played (a clip passed over within one step
        // is played and paused), then the playing clips and each mixer get PrepareFrame and ProcessFrame
        // with the track's binding as player data.
        internal void Evaluate(double previous, double time, PlayableDirector director)
        {
            foreach (var track in m_Tracks)
            {
                foreach (var rc in track.clips)
                {
                    if (rc.playing && !Inside(rc.clip, time)) SetPlaying(track, rc, false);
                }
                foreach (var rc in track.clips)
                {
                    if (!rc.playing && Inside(rc.clip, time))
                    {
                        SetPlaying(track, rc, true);
                    }
                    else if (!rc.playing && previous < rc.clip.start && time >= rc.clip.end)
                    {
                        SetPlaying(track, rc, true);
                        SetPlaying(track, rc, false);
                    }
                }
                var info = default(FrameData);
                foreach (var rc in track.clips)
                {
                    if (rc.playing && rc.playable.node.behaviour != null) rc.playable.node.behaviour.PrepareFrame(rc.playable, info);
                }
                if (track.mixer.node.behaviour != null) track.mixer.node.behaviour.PrepareFrame(track.mixer, info);
                object binding = director.GetGenericBinding(track.track);
                foreach (var rc in track.clips)
                {
                    if (rc.playing && rc.playable.node.behaviour != null) rc.playable.node.behaviour.ProcessFrame(rc.playable, info, binding);
                }
                if (track.mixer.node.behaviour != null) track.mixer.node.behaviour.ProcessFrame(track.mixer, info, binding);
            }
        }

        // The graph stops: every clip still playing is paused.
        internal void PauseAll()
        {
            foreach (var track in m_Tracks)
            {
                foreach (var rc in track.clips)
                {
                    if (rc.playing) SetPlaying(track, rc, false);
                }
            }
        }

        static bool Inside(TimelineClip clip, double time)
        {
            return time >= clip.start && time < clip.end;
        }

        static void SetPlaying(RuntimeTrack track, RuntimeClip rc, bool playing)
        {
            rc.playing = playing;
            track.mixer.SetInputWeight(rc.input, playing ? 1f : 0f);
            var behaviour = rc.playable.node.behaviour;
            if (behaviour == null) return;
            if (playing) behaviour.OnBehaviourPlay(rc.playable, default(FrameData));
            else behaviour.OnBehaviourPause(rc.playable, default(FrameData));
        }
    }
}
