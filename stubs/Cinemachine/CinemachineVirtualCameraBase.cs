// Stand-in for Cinemachine's CinemachineVirtualCameraBase and CinemachineVirtualCamera: a placed camera pose (its transform) that the brain copies.
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        public string Name { get { return name; } }

        public GameObject VirtualCameraGameObject { get { return this == null ? null : gameObject; } }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
    }
}
