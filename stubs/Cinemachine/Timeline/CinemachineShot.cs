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

        // CinemachineShotPlayable is an internal class of the game's assembly (src/Cinemachine), so it is found by name.
        static FieldInfo s_CameraField;

        static FieldInfo CameraField
        {
            get
            {
                if (s_CameraField != null) return s_CameraField;
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var type = assembly.GetType("Cinemachine.Timeline.CinemachineShotPlayable");
                    if (type != null) return s_CameraField = type.GetField("VirtualCamera");
                }
                throw new InvalidOperationException("Cinemachine.Timeline.CinemachineShotPlayable is not loaded");
            }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = Playable.CreateScript(graph, CameraField.DeclaringType);
            CameraField.SetValue(playable.node.behaviour, VirtualCamera.Resolve(graph.GetResolver()));
            return playable;
        }

        // The virtual camera of a shot's behaviour (null for another behaviour).
        internal static CinemachineVirtualCameraBase CameraOf(PlayableBehaviour behaviour)
        {
            if (behaviour == null || behaviour.GetType() != CameraField.DeclaringType) return null;
            return (CinemachineVirtualCameraBase)CameraField.GetValue(behaviour);
        }
    }
}
