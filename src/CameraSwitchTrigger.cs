/*
 * When the assigned SwitchObject enters this trigger collider, Cinemachine is forced to show
 * VirtualCamera by making it the solo camera.
 */
using UnityEngine;

public class CameraSwitchTrigger : MonoBehaviour
{
	public Cinemachine.CinemachineVirtualCamera VirtualCamera;
    public GameObject SwitchObject;

	void Update ()
	{

	}

	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject == SwitchObject)
		{
			Cinemachine.CinemachineBrain.SoloCamera = VirtualCamera;
		}
	}
}
