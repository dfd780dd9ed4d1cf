/*
 * Shows or hides the new-item marker; while it is shown, Update turns the light rays 45 degrees
 * per second around the negative z axis.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditPlacementButton : MonoBehaviour
{
    //Components
    public GameObject   NewState;
    public Image        LightRays;
    public Image        Icon;
    public Button       Button;
    private bool m_HasNewItem;

    private void Update()
    {
        if(m_HasNewItem)
            LightRays.transform.Rotate(new Vector3(0,0,-45*Time.deltaTime));
    }

    public void SetNewState(bool newState)
    {
        m_HasNewItem = newState;
        NewState.SetActive(m_HasNewItem);
    }
}
