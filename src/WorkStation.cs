/*
 * An empty component whose Start and Update methods do nothing.
 */
using UnityEngine;

public class WorkStation : MonoBehaviour
{
    private void Start()
    {
    
    }

    private void Update()
    {
    
    }

}
