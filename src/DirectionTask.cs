/*
 * Turns a target GameObject a little each update toward a goal rotation, which is either a fixed
 * quaternion or one derived from a Direction value. OnStart does nothing, OnUpdate eases the
 * rotation until it is within 2 degrees of the goal, and OnSkip snaps straight to the goal.
 * GetTargetAngle chooses the goal kind by m_UseAngles and recomputes a Direction goal on every
 * call, so a Camera goal follows both the camera and the target. Save and load carry the target by
 * name and either the direction or the Euler angles. In preview, the target's current rotation is
 * recorded as the stored angles.
 */
using UnityEngine;
using SimpleJSON;

public class DirectionTask : Task
{
	private GameObject m_Target;
    private Direction m_Direction;
    /// <summary>
    /// Fraction of the remaining turn covered per update; it stays 0.2 for constructors that take
    /// no speed.
    /// </summary>
    private float m_Speed = 0.2f;
    private Quaternion m_Angles;
    /// <summary>
    /// Set only by the Quaternion constructors or by loading; when false, the goal comes from
    /// m_Direction.
    /// </summary>
    private bool m_UseAngles;

	public DirectionTask()
	{
    }
	
	public DirectionTask(GameObject target, Direction direction)
	{
		m_Target = target;

        m_Direction = direction;
	}

    public DirectionTask(GameObject target, Direction direction, float speed)
    {
        m_Target = target;
        m_Direction = direction;
        m_Speed = speed;
    }

    public DirectionTask(GameObject target, Quaternion angles)
    {
        m_Angles = angles;
        m_Target = target;
        m_UseAngles = true;
    }

    public DirectionTask(GameObject target, Quaternion angles, float speed)
    {
        m_Angles = angles;
        m_Target = target;
        m_UseAngles = true;
        m_Speed = speed;
    }

	public override bool OnStart()
	{
		// Returns false, leaving all the turning to OnUpdate.
		return false;
	}

	public override bool OnUpdate()
	{   
        // Unity's bool check is false for a missing or destroyed target, so the task ends instead
        // of throwing.
        if (!m_Target)
        {
            return true;
        }

        Quaternion target = GetTargetAngle();
        // Example with speed 0.2: a 90 degree gap shrinks to roughly 72 degrees after this call,
        // so the turn slows as it nears the goal.
        m_Target.transform.rotation = Quaternion.Lerp(m_Target.transform.rotation, target, m_Speed);

        if (Quaternion.Angle(m_Target.transform.rotation, target) < 2f)
        {
            return true;
        }
        return false;
    }

    public override void OnSkip()
    {
        
        if (m_Target)
        {
            m_Target.transform.rotation = GetTargetAngle();
        }
    }

    private Quaternion GetTargetAngle()
    {
        if (m_UseAngles)
        {
            return m_Angles;
        }
        else
        {
            return DirectionToQuaternion();
        }
    }

    private Quaternion DirectionToQuaternion()
    {
        Vector3 fromPosition = m_Target.transform.position;
        Quaternion rotation = Quaternion.identity;

        // Forward and Back use the opposite world axes, so Forward looks along -Z. Camera faces
        // from the target toward the main camera, and any other value keeps the identity rotation.
        switch (m_Direction)
        {
            case Direction.Forward:
                rotation = Quaternion.LookRotation(Vector3.back);
                break;
            case Direction.Back:
                rotation = Quaternion.LookRotation(Vector3.forward);
                break;
            case Direction.Left:
                rotation = Quaternion.LookRotation(Vector3.left);
                break;
            case Direction.Right:
                rotation = Quaternion.LookRotation(Vector3.right);
                break;
            case Direction.Camera:
                rotation = Quaternion.LookRotation(Level.Current.MainCamera.transform.position - fromPosition);
                break;
        }

        return rotation;

    }

    public override void SaveToJSON(JSONObject saveObject)
    {
        if (m_Target != null)
        {
            saveObject.Add("target", new JSONString(m_Target.name));
        }

        saveObject.Add("useAngles", new JSONBool(m_UseAngles));

        if (m_UseAngles == false)
        {
            saveObject.Add("direction", new JSONNumber((int)m_Direction));
        }
        else
        {
            // Only the Euler form is written, and loading rebuilds the quaternion from it.
            saveObject.Add("angles", JSON.Vector3ToObject(m_Angles.eulerAngles));
        }

        saveObject.Add("speed", new JSONNumber(m_Speed));
    }

    public override void LoadFromJSON(JSONObject loadObject)
    {
        if(loadObject["target"].IsString)
        {
            // The target is looked up again by name, so any object with that name can be bound.
            m_Target = GameObject.Find(loadObject["target"]);
        }

        m_UseAngles = loadObject["useAngles"].AsBool;

        if (m_UseAngles == false)
        {
            m_Direction = (Direction)loadObject["direction"].AsInt;
        }
        else
        {
            m_Angles.eulerAngles = JSON.ObjectToVector3(loadObject["angles"].AsObject);
        }

        m_Speed = loadObject["speed"].AsFloat;
    }

    public override void OnPreviewStart()
    {
        OnSkip();
    }

    public override void OnPreview()
    {
        // While previewing with fixed angles, the target's current rotation becomes the stored
        // goal, so posing the object edits the task.
        if(m_Target  && m_UseAngles)
        {
            m_Angles = m_Target.transform.rotation;
        }
    }
}
