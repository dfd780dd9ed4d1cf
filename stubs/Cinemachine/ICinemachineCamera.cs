// Stand-in for Cinemachine's ICinemachineCamera: a virtual camera that a CinemachineBrain can follow.
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        string Name { get; }
        GameObject VirtualCameraGameObject { get; }
    }
}
