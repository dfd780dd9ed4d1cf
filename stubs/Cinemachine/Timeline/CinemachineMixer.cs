// Stand-in for Cinemachine's CinemachineMixer: the CinemachineTrack's mixer; the shot playing now overrides the bound brain's camera.
using UnityEngine;
using UnityEngine.Playables;

namespace Cinemachine.Timeline
{
    /// <summary>
    /// Overrides the brain with only the last shot whose weight is above zero, whereas
    /// Cinemachine's mixer blends two overlapping shots by their weights.
    /// </summary>
    public sealed class CinemachineMixer : PlayableBehaviour
    {
        CinemachineBrain m_Brain;
        int m_OverrideId = -1;

        // playerData is the track's binding: the brain, or a GameObject carrying one.
        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            var go = playerData as GameObject;
            var brain = go != null ? go.GetComponent<CinemachineBrain>() : playerData as CinemachineBrain;
            if (brain != m_Brain) Release();
            m_Brain = brain;
            if (m_Brain == null) return;

            CinemachineVirtualCameraBase camera = null;
            for (int i = 0; i < playable.GetInputCount(); i++)
            {
                if (playable.GetInputWeight(i) <= 0f) continue;
                var shotCamera = CinemachineShot.CameraOf(playable.GetInput(i));
                if (shotCamera != null) camera = shotCamera;
            }
            if (camera != null) m_OverrideId = m_Brain.SetCameraOverride(m_OverrideId, camera);
            else Release();
        }

        public override void OnPlayableDestroy(Playable playable)
        {
            Release();
        }

        void Release()
        {
            if (m_Brain != null && m_OverrideId != -1) m_Brain.ReleaseCameraOverride(m_OverrideId);
            m_OverrideId = -1;
        }
    }
}
