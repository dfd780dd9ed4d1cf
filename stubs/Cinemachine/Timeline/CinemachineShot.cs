// Stand-in for Cinemachine's CinemachineShot: a clip asset whose playable is the project's CinemachineShotPlayable holding the resolved virtual camera.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Playables;

namespace Cinemachine.Timeline
{
    [Serializable]
    public sealed class CinemachineShot : PlayableAsset
    {
        public ExposedReference<CinemachineVirtualCameraBase> VirtualCamera;

        // CinemachineShotPlayable is internal to the game's assembly (src/Cinemachine), which this one cannot reference.
        static readonly FieldInfo s_CameraField = Type.GetType("Cinemachine.Timeline.CinemachineShotPlayable, Game", true).GetField("VirtualCamera");

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = Playable.CreateScript(graph, s_CameraField.DeclaringType);
            s_CameraField.SetValue(playable.node.behaviour, VirtualCamera.Resolve(graph.GetResolver()));
            return playable;
        }

        // The virtual camera of a shot's playable (the CinemachineTrack holds only shots).
        internal static CinemachineVirtualCameraBase CameraOf(Playable shot)
        {
            return (CinemachineVirtualCameraBase)s_CameraField.GetValue(shot.node.behaviour);
        }
    }
}
