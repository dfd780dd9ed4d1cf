/*
 * Keeps a UI element over a world-space transform by projecting the target's position plus an
 * offset through the scene camera into the canvas's local space each frame. The canvas is resolved
 * once in Awake and the camera lazily on the first update. Once a target has been assigned and
 * later destroyed, the element destroys itself.
 */
using UnityEngine;

public class UIObjectTarget : MonoBehaviour
{
    [HideInInspector]
    public bool             FollowTarget    = true;

    private Transform       m_Target        = null;
    private Vector3         m_Offset        = new Vector3();
    private RectTransform   m_RectTransform = null;
    private RectTransform   m_CanvasRectTransform = null;
    private Camera          m_CachedCamera  = null;

    bool                    m_UseTarget = false;

    void Awake()
    {
        m_RectTransform = GetComponent<RectTransform>();
        m_CanvasRectTransform = GetCanvasTransform();
    }

    public virtual void Update()
    {
        UpdateLocation();

        // m_UseTarget separates never having had a target, which is allowed, from a target that
        // Unity has since destroyed.
        if( m_UseTarget == true && m_Target == null )
        {
            Destroy( gameObject );
        }
    }

    public virtual RectTransform GetCanvasTransform()
    {
        if( Level.Current )
        {
            return Level.Current.InGameUiCanvas.GetComponent<RectTransform>();
        }
        else if( MapUI.Current )
        {
            return MapUI.Current.GetComponent<RectTransform>();
        }

        return null;
    }

    Camera GetCamera()
    {
        if( Level.Current )
        {
            return Level.Current.MainCamera;
        }

        return Camera.main;
    }

    void UpdateLocation()
    {
        // Unity's bool conversion makes this true for a camera that is null or destroyed, so a
        // replaced camera is fetched again.
        if( m_CachedCamera == false )
        {
            m_CachedCamera = GetCamera();
        }

        if( m_Target != null && m_CanvasRectTransform != null && FollowTarget )
        {
            Vector2 screenPosition = m_CachedCamera.WorldToScreenPoint( m_Target.transform.position + m_Offset );
            Vector2 location;
            RectTransformUtility.ScreenPointToLocalPointInRectangle( m_CanvasRectTransform, screenPosition, null, out location );
            m_RectTransform.anchoredPosition = location;
        }
    }

    public void SetTarget( Transform target, Vector3 offset )
    {
        m_Target = target;
        m_Offset = offset;
        m_UseTarget = true;

        // Positioning right away avoids one frame at the old location.
        UpdateLocation();
    }

    public GameObject GetTarget()
    {
        return m_Target.gameObject;
    }
}
