/*
 * Detects short clicks and drag speed. Press and release come from pointer events on this object,
 * or from the mouse button anywhere when the matching Anywhere flag is set. While the button is
 * held, the press is timed and per-frame mouse movement is recorded in ScrollSpeed. A release
 * fires OnClick only if the press was short and barely moved.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public float MaxClickTime = 0.5f;
    public float MaxClickDistance = 10f;

    public Vector3 ScrollSpeed = new Vector3();

    public delegate void OnClickDelegate(GameObject caller);
    
    public bool ClickDownAnywhere;
    public bool ClickUpAnywhere;
    public OnClickDelegate OnClick;

    private bool m_KeyDown;
    private float m_KeyDownTimer;
    private Vector3 m_KeyDownPosition;
    private Vector3 m_PreviousMousePos;


    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (ClickDownAnywhere && Input.GetMouseButtonDown(0))
        {
            KeyDown();
        }

        if (m_KeyDown)
        {
            m_KeyDownTimer += Time.deltaTime;
            // This is previous minus current position, so dragging right gives a negative x.
            ScrollSpeed = m_PreviousMousePos - Input.mousePosition;
            m_PreviousMousePos = Input.mousePosition;
        }

        if (ClickUpAnywhere && m_KeyDown)
        {
            if (Input.GetMouseButtonUp(0))
            {
                KeyUp();
            }
        }
    }

    public void Reset()
    {
        ScrollSpeed = new Vector3();
        m_KeyDown = false;
        m_KeyDownTimer = 0f;
    }

    void KeyDown()
    {
        m_KeyDown = true;
        m_KeyDownTimer = 0;
        m_KeyDownPosition = Input.mousePosition;
        m_PreviousMousePos = Input.mousePosition;
    }

    void KeyUp()
    {
        // Example: with the defaults, a 0.3 s press that moved 4 pixels fires OnClick, while one
        // that moved 15 pixels does not; in both cases scroll speed and press state are reset.
        if (m_KeyDownTimer <= MaxClickTime && Vector3.Distance(m_KeyDownPosition, Input.mousePosition) <= MaxClickDistance)
        {
            if (OnClick != null)
            {
                OnClick(gameObject);
            }
        }

        ScrollSpeed = new Vector3();
        m_KeyDown = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!ClickDownAnywhere)
        {
            KeyDown();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // The m_KeyDown check ignores releases that have no matching press.
        if (m_KeyDown)
        {
            if (!ClickUpAnywhere)
            {
                KeyUp();
            }
        }
    }
}
