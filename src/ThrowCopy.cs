/*
 * Moves an object from FromLocation to ToLocation over Duration seconds along a sine-shaped hop,
 * then runs End once. Locations are in the parent RectTransform's local space when set through the
 * world-vector helpers. The result goes to anchoredPosition on UI objects and to the world
 * position otherwise, and a follow target re-aims the landing point every frame.
 */
using UnityEngine;

public class ThrowCopy : MonoBehaviour
{
    public delegate void OnEndCallBackDelegate();

    public Vector3 FromLocation = new Vector3();
    public Vector3 ToLocation = new Vector3();
    public GameObject FollowTarget = null;
    public Vector3 FollowOffset = new Vector3();

    public float JumpOffset = 300f;
    public float Duration = 0.5f;

    public bool DestroyOnEnd = true;
    private bool m_Running = true;

    public AudioClip OnLandAudioClip = null;
    public OnEndCallBackDelegate OnEndCallBack = null;

    private RectTransform m_RectTransform = null;
    private float m_Timer = 0f;

    void Awake()
    {
        m_RectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        if( !m_Running )
        {
            return;
        }

        m_Timer += Time.deltaTime;
        if( m_Timer >= Duration )
        {
            End();
        }
        else
        {
            if( FollowTarget )
            {
                SetToLocationFromWorldVector( FollowTarget.transform.position );
            }

            // Hop height comes from the share of distance still to cover, remaining over total.
            // With Duration 0.5 and 0.25 seconds elapsed, that share is 0.5 and sin(PI*0.5)=1, so
            // the object sits the full JumpOffset of 300 above the line. At both ends the sine is
            // 0.
            float from2DTarget = Vector3.Distance( FromLocation, ToLocation );

            // Lerp clamps its factor, so timer/Duration stays between 0 and 1.
            Vector3 lerpPos = Vector3.Lerp( FromLocation, ToLocation, ( 1f / Duration ) * m_Timer );
            float distance2DTarget = Vector3.Distance( lerpPos, ToLocation );

            float wandVerticalAccent = ( 1f / from2DTarget ) * distance2DTarget;

            Vector3 offsetPos = lerpPos + new Vector3( 0f, Mathf.Sin( Mathf.PI * wandVerticalAccent ) * JumpOffset, 0f );

            if( m_RectTransform )
            {
                m_RectTransform.anchoredPosition = offsetPos;
            }
            else
            {
                transform.position = offsetPos;
            }
        }
    }

    public void Reset()
    {
        m_Timer = 0f;
        m_Running = true;
    }

    private void End()
    {
        if( OnEndCallBack != null )
        {
            OnEndCallBack.Invoke();
        }

        if( OnLandAudioClip && Level.Current )
        {
            Level.Current.PlayAudioSample( OnLandAudioClip );
        }

        // Without DestroyOnEnd the object stays where it landed and Update idles until Reset
        // restarts the timer.
        if( DestroyOnEnd )
        {
            Destroy( gameObject );
        }
        else
        {
            m_Running = false;
        }
    }

    public void SetFromLocationFromWorldVector( Vector3 worldLocation )
    {
        Vector2 screenPosition = Level.Current.MainCamera.WorldToScreenPoint( worldLocation );
        Vector2 location;
        // A null camera is what Unity expects for screen-space overlay canvases; this needs a
        // parent with a RectTransform and a current Level.
        RectTransformUtility.ScreenPointToLocalPointInRectangle( transform.parent.GetComponent<RectTransform>(), screenPosition, null, out location );
        FromLocation = location;
    }

    public void SetToLocationFromWorldVector( Vector3 worldLocation )
    {
        Vector2 screenPosition = Level.Current.MainCamera.WorldToScreenPoint( worldLocation + FollowOffset );
        Vector2 location;
        RectTransformUtility.ScreenPointToLocalPointInRectangle( transform.parent.GetComponent<RectTransform>(), screenPosition, null, out location );
        ToLocation = location;
    }
}
