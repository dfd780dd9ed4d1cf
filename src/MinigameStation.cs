/*
 * Base for stations that move the camera in and run an interactive minigame as a work task. A
 * click during gameplay outside the minigame queues work. OnWorkStart enters the minigame and, if
 * configured, disables the collider, shows the exit button and moves the camera. OnWorkUpdate
 * returns true only once Exit has cleared InMinigame, restored the collider and released the
 * camera.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[AddComponentMenu("")]
public class MinigameStation : ProductOutput, ICameraZoom
{
    public Transform CameraPosition;
    public GameObject ExitButton;

    /// <summary>
    /// Subclasses may clear this, as the cloth rack does, so the station keeps receiving pointer
    /// events during the minigame.
    /// </summary>
    [HideInInspector]
    public bool DisableCollider = true;

    [HideInInspector]
    public bool InMinigame;

    Collider m_Collider;
    
    public virtual void Start()
    {
        m_Collider = GetComponent<Collider>();

        if (ExitButton)
        {
            // The exit button's click handler is added at runtime, and the button starts hidden
            // until work starts.
            var exitHandler = ExitButton.AddComponent<ClickHandler>();
            exitHandler.OnClick += OnExitClick;
            ExitButton.SetActive(false);
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if(!InMinigame && Level.Current.IsInGameplay())
        {
            QueueWork();
        }
    }

    void OnExitClick(GameObject caller)
    {
        // Exit alone leaves the exit button visible; only this path hides it.
        ExitButton.SetActive(false);
        Exit();
    }

    public virtual void Exit()
    {
        InMinigame = false;

        if (m_Collider)
        {
            m_Collider.enabled = true;
        }

        Level.Current.RemoveCameraOverwritePosition(true);
    }

    public override bool OnWorkStart(WorkTask task)
    {
        InMinigame = true;

        if (m_Collider && DisableCollider)
        {
            m_Collider.enabled = false;
        }

        if (ExitButton)
        {
            ExitButton.SetActive(true);
        }

        if(CameraPosition)
        {
            Level.Current.MoveCameraTo(CameraPosition);
        }

        return base.OnWorkStart(task);
    }

    public override bool OnWorkUpdate(WorkTask task)
    {
        // Returns true once Exit has cleared InMinigame.
        return !InMinigame;
    }
    

    public Transform GetCameraZoomLocation()
    {
        return CameraPosition;
    }
}
