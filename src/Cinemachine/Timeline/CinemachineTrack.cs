/*
 * Defines a Timeline track of CinemachineShot clips, bound to a CinemachineBrain, whose mixer is a
 * CinemachineMixer script playable.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Cinemachine.Timeline
{
    [Serializable]
    [TrackColor(0.53f, 0.0f, 0.08f)]
    [TrackClipType(typeof(CinemachineShot))]
    [TrackBindingType(typeof(CinemachineBrain))]
    [TrackMediaType(TimelineAsset.MediaType.Script)]
    public class CinemachineTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            // Before the mixer is built, each clip is renamed after the virtual camera its shot
            // resolves to in this graph; a clip whose camera does not resolve keeps its old name.
            foreach (var c in GetClips())
            {
                var shot = (CinemachineShot)c.asset;
                var vcam = shot.VirtualCamera.Resolve(graph.GetResolver());
                if (vcam != null) 
                    c.displayName = vcam.Name;
            }

            var mixer = ScriptPlayable<CinemachineMixer>.Create(graph, 0);
            mixer.SetInputCount(inputCount);
            return mixer;
        }
    }
}
