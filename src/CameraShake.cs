/*
 * Stores a punch as a force vector: the given direction, or a random one with components 0 to 9,
 * scaled to the given strength.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour 
{

	void Start () 
	{
	}

    public float Elasticity, Damping; 

    Vector3 m_Force;

    void Update()
    {
        
    }
    public void Punch(float force)
    {
        Punch(force, new Vector3(Random.Range(0, 10), Random.Range(0, 10), Random.Range(0, 10)));
    }
    public void Punch(float force, Vector3 Direction)
    {
        m_Force = Direction.normalized * force;
    }
}
