/*
 * Keeps this object facing a target (the main camera if none is set). With an anchor, it also
 * holds the object at its starting distance from the anchor, on the side that faces the target.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {

    public GameObject AnchorPoint;
    public GameObject Target;
    public bool Flipped;

    private float m_DistanceFromAnchor;

    private void Awake()
    {
        
        if(Target == null)
        {
            Target = Camera.main.gameObject;
        }

        if(AnchorPoint)
        {
           // The distance is negated so that Update's offset points from the anchor back toward
           // the target.
           m_DistanceFromAnchor = Vector3.Distance(AnchorPoint.transform.position, transform.position) * -1f;
        }
    }

    private void Update()
    {
        if (AnchorPoint)
        {
            // Example: with the anchor at the origin, the target at (0,0,-10) and a start distance
            // of 2, the result is (0,0,1) times -2, which puts the object at (0,0,-2).
            transform.position = AnchorPoint.transform.position + (Vector3.Normalize(AnchorPoint.transform.position - Target.transform.position) * m_DistanceFromAnchor);
        }

        if (!Flipped)
        {
            transform.LookAt(Target.transform, Vector3.up);
        }
        else
        {
            // Looking at the target mirrored through this position makes the object face directly
            // away from the target.
            transform.LookAt(2 * transform.position - Target.transform.position);
        }
    }
}
