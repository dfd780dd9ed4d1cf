/*
 * A clickable map spot that may ask MapUI on Start to spawn a pointer for it. When it is clicked,
 * or called from its pointer, it tweens the main camera toward itself and loads SceneName.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class MapLocationButton : MonoBehaviour, IPointerClickHandler {

    public string SceneName;
    public bool CreateLocationPointer = true;

    public Sprite PointerIcon;
    public Vector3 PointerOffset;

    private ClickHandler m_ClickHandler;

	// Use this for initialization
	void Start () {
		if(CreateLocationPointer)
        {
            MapUI.Current.CreateLocationPointer(this);
        }
	}

    public void OnPointerClick(PointerEventData eventData)
    {
        // Presses that moved 10 pixels or more count as drags, so panning the map doesn't trigger
        // travel.
        if(Vector2.Distance(eventData.pressPosition, eventData.position) < 10)
        {
            GotoLocation();
        }
    }

    public void GotoLocation()
    {
        //Animate the camera towards the selected location
        var cameraGo = Camera.main.gameObject;
        // The target is 3 units from the location toward the camera, with the direction measured
        // from the offset pointer point.
        var newPosition = transform.position + Vector3.Normalize(cameraGo.transform.position - (transform.position + PointerOffset)) * 3f;        
        cameraGo.transform.DOMove(newPosition, 1f, false);
        cameraGo.transform.DOLookAt(transform.position, 1f);

        Game.Current.LoadScene(SceneName, true);
    }
}
