// Stand-in for Cinemachine's CinemachineBrain: on the camera, it follows the timeline's override camera, else the solo camera; no blending.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
        public static ICinemachineCamera SoloCamera { get; set; }

        // Overrides by id; the newest one wins.
        readonly List<int> m_OverrideIds = new List<int>();
        readonly List<ICinemachineCamera> m_OverrideCameras = new List<ICinemachineCamera>();
        int m_NextOverrideId = 1;

        // Sets (or, with an id from an earlier call, replaces) an override camera; returns its id.
        public int SetCameraOverride(int overrideId, ICinemachineCamera camera)
        {
            int index = m_OverrideIds.IndexOf(overrideId);
            if (index < 0)
            {
                overrideId = m_NextOverrideId++;
                m_OverrideIds.Add(overrideId);
                m_OverrideCameras.Add(camera);
            }
            else
            {
                m_OverrideCameras[index] = camera;
            }
            return overrideId;
        }

        public void ReleaseCameraOverride(int overrideId)
        {
            int index = m_OverrideIds.IndexOf(overrideId);
            if (index < 0) return;
            m_OverrideIds.RemoveAt(index);
            m_OverrideCameras.RemoveAt(index);
        }

        ICinemachineCamera ActiveCamera
        {
            get
            {
                for (int i = m_OverrideCameras.Count - 1; i >= 0; i--)
                {
                    if (IsLive(m_OverrideCameras[i])) return m_OverrideCameras[i];
                }
                return IsLive(SoloCamera) ? SoloCamera : null;
            }
        }

        static bool IsLive(ICinemachineCamera camera)
        {
            return camera != null && camera.VirtualCameraGameObject != null;
        }

        void LateUpdate()
        {
            var camera = ActiveCamera;
            if (camera == null) return;
            var source = camera.VirtualCameraGameObject.transform;
            transform.position = source.position;
            transform.rotation = source.rotation;
        }
    }
}
