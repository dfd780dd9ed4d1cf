/*
 * Playable behaviour that holds the virtual camera a Timeline shot clip plays.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Cinemachine.Timeline
{
    sealed class CinemachineShotPlayable : PlayableBehaviour
    {
        public CinemachineVirtualCameraBase VirtualCamera;
    }
}
