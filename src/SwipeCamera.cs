/*
 * Pans the camera by mouse drag within a box. While the left button is held, each frame's mouse
 * movement, as a fraction of screen size, shifts a target position on X and Z. The target is
 * clamped to the bounds and the camera eases toward it. Setting AllowFreeMoving to false stops
 * both input handling and movement.
 */
using UnityEngine;

public class SwipeCamera : MonoBehaviour 
{
	public Vector3 BoundsMin;
	public Vector3 BoundsMax;
	public Vector3 Sensitivity;
    public float LerpSpeed = 0.5f;
    [HideInInspector]
    public bool AllowFreeMoving = true;
    private bool m_Dragging = false;
	private Vector2 m_OldMousePosition;
	private Vector2 m_Direction;
	private Vector3 m_TargetLocation;

	public virtual void Start () 
	{
		m_TargetLocation = transform.position;
	}
	
	public virtual void Update () 
	{
        if(AllowFreeMoving)
        {
		    HandleInput();
		    MoveCamera();
        }
	}

	void HandleInput()
	{
		if(Input.GetMouseButtonDown(0))
		{
			m_Dragging = true;
			m_OldMousePosition = Input.mousePosition;
		}

		if(Input.GetMouseButtonUp(0))
		{
			m_Dragging = false;
		}

		if(m_Dragging)
		{
			// Old minus new, so dragging right moves the camera left, as if pulling the scene
			// along.
			Vector2 positionDelta = m_OldMousePosition - new Vector2(Input.mousePosition.x, Input.mousePosition.y);

			// A 192-pixel drag on a 1920-pixel-wide screen gives 0.1, which MoveCamera scales by
			// Sensitivity.x.
			float xNormalized = 1.0f / Screen.width * positionDelta.x;
			float yNormalized = 1.0f / Screen.height * positionDelta.y;
			m_Direction = new Vector2(xNormalized, yNormalized);

			m_OldMousePosition = Input.mousePosition;
		}
		else
		{
			m_Direction = new Vector2();
		}
	}

	void MoveCamera()
	{
		// Vertical screen movement drives world Z; Y receives no input and is only clamped.
		Vector3 desiredPosition = m_TargetLocation + new Vector3(m_Direction.x * Sensitivity.x, 0, m_Direction.y * Sensitivity.z);

		desiredPosition.x = Mathf.Clamp(desiredPosition.x, BoundsMin.x, BoundsMax.x);
		desiredPosition.y = Mathf.Clamp(desiredPosition.y, BoundsMin.y, BoundsMax.y);
		desiredPosition.z = Mathf.Clamp(desiredPosition.z, BoundsMin.z, BoundsMax.z);
		m_TargetLocation = desiredPosition;

		// Each frame closes LerpSpeed of the remaining gap, so 0.5 halves the distance per frame.
		transform.position = Vector3.Lerp(transform.position, m_TargetLocation, LerpSpeed);
	}
}
