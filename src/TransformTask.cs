/*
 * Moves, rotates and scales a target from its pose at start to a stored pose over a set duration,
 * shaped by an ease-in-out curve. While it runs, any NavMeshAgent on the target is disabled, and
 * OnFinish restores the agent's earlier state after snapping the target to the end pose. The end
 * pose, flags, duration and curve round-trip through JSON. In preview, OnPreview copies the
 * target's current pose into the task, and OnPreviewStart jumps the target straight to the stored
 * pose.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.AI;

public class TransformTask : Task
{
    private GameObject  m_Target;

    private Vector3     m_Position;
    private Quaternion  m_Rotation;
    private Vector3     m_Scale;
    private float       m_Duration;
    private bool        m_TransformPosition;
    private bool        m_TransformRotation;
    private bool        m_TransformScale;

    private Vector3     m_StartPosition;
    private Vector3     m_StartScale;
    private Quaternion  m_StartRotation;
    private float       m_Timer = 0;

    /// <summary>
    /// Maps the elapsed fraction 0..1 to the interpolation fraction; a loaded curve replaces it,
    /// and values outside 0..1 are followed by the unclamped lerps in SetValues.
    /// </summary>
    private AnimationCurve m_EaseCurve = EaseCurve.GetEaseInOutCurve();

    private NavMeshAgent m_TargetNavMeshAgent;
    private bool m_OriginalNavMeshState = false;
    
    public TransformTask()
    {
    }

    public TransformTask(GameObject target, Vector3 position, Vector3 scale, Quaternion rotation, float time)
    {
        m_Target = target;
        // The given z is dropped here only; positions loaded from JSON keep their z.
        m_Position = new Vector3(position.x,position.y, 0.0f);
        m_Scale = scale;
        m_Rotation = rotation;
        m_Duration = time;
        m_TransformPosition = true;
        m_TransformRotation = true;
        m_TransformScale = true;
    }

    public override bool OnStart()
    {
        if (!m_Target) return true;

        m_TargetNavMeshAgent = m_Target.GetComponent<NavMeshAgent>();
        if (m_TargetNavMeshAgent != null)
        {
            m_OriginalNavMeshState = m_TargetNavMeshAgent.enabled;
            // An enabled agent drives the transform itself, so it is switched off while the task
            // writes positions directly.
            m_TargetNavMeshAgent.enabled = false;
        }

        // With a zero duration, Finish runs from inside OnStart: OnFinish snaps to the end pose,
        // the agent is restored and children start. The false return then keeps Task.Start from
        // finishing the task twice.
        if (m_Duration == 0)
        {
            Finish();
        }
        
        m_StartPosition = m_Target.transform.position;
        m_StartScale = m_Target.transform.localScale;
        m_StartRotation = m_Target.transform.rotation;
        return false;
    }

    public override bool OnUpdate()
    {
        m_Timer += Time.deltaTime;
        // Clamping makes the equality test below exact on the last frame. Example: duration 1 and
        // timer 0.98 plus 0.05 becomes 1, the curve is read at fraction 1, and the task ends.
        if (m_Timer > m_Duration)
        {
            m_Timer = m_Duration;
        }

        SetValues(m_EaseCurve.Evaluate((1.0f / m_Duration) * m_Timer));

        return m_Timer == m_Duration;
    }

    public override void OnFinish()
    {
        if (m_Target)
        {
            // Passing 1 directly, not through the curve, lands exactly on the stored pose even if
            // the curve does not end at 1.
            SetValues(1.0f);
        }
        if (m_TargetNavMeshAgent != null)
        {
            m_TargetNavMeshAgent.enabled = m_OriginalNavMeshState;
        }
    }

    public override void OnSkip()
    {
        // Skipping records the start pose and disables the agent, and OnFinish then jumps to the
        // end pose and restores the agent.
        OnStart();
        OnFinish();
    }

    private void SetValues(float fraction)
    {
        if (m_TransformPosition)
        {
            m_Target.transform.position = Vector3.LerpUnclamped(m_StartPosition, m_Position, fraction);
        }

        if (m_TransformRotation)
        {
            m_Target.transform.rotation = Quaternion.LerpUnclamped(m_StartRotation, m_Rotation, fraction);
        }

        if (m_TransformScale)
        {
            m_Target.transform.localScale = Vector3.LerpUnclamped(m_StartScale, m_Scale, fraction);
        }
    }

    public override void SaveToJSON(JSONObject saveObject)
    {
        if (m_Target != null)
        {
            saveObject.Add("target", new JSONString(m_Target.name));
        }

        saveObject.Add("doPos", new JSONBool(m_TransformPosition));
        saveObject.Add("pos", JSON.Vector3ToObject(m_Position));

        saveObject.Add("doRot", new JSONBool(m_TransformRotation));
        // Rotation is stored as Euler angles and rebuilt from them in LoadFromJSON.
        saveObject.Add("rot", JSON.Vector3ToObject(m_Rotation.eulerAngles));

        saveObject.Add("doScale", new JSONBool(m_TransformScale));
        saveObject.Add("scale", JSON.Vector3ToObject(m_Scale));

        saveObject.Add("duration", new JSONNumber(m_Duration));

        saveObject.Add("ease", JSON.AnimationCurveToObject(m_EaseCurve));
    }

    public override void LoadFromJSON(JSONObject loadObject)
    {
        if (loadObject["target"].IsString)
        {
            m_Target = GameObject.Find(loadObject["target"]);
        }

        m_TransformPosition = loadObject["doPos"].AsBool;
        m_Position = SimpleJSON.JSON.ObjectToVector3(loadObject["pos"].AsObject);

        m_TransformRotation = loadObject["doRot"].AsBool;
        m_Rotation.eulerAngles = SimpleJSON.JSON.ObjectToVector3(loadObject["rot"].AsObject);

        m_TransformScale = loadObject["doScale"].AsBool;
        m_Scale = SimpleJSON.JSON.ObjectToVector3(loadObject["scale"].AsObject);

        m_Duration = loadObject["duration"].AsFloat;

        m_EaseCurve = SimpleJSON.JSON.ObjectToAnimationCurve(loadObject["ease"].AsObject);
    }

    public override void OnPreviewStart()
    {
        if (!m_Target) return;

        var navMeshAgent = m_Target.GetComponent<NavMeshAgent>();
        bool originalState = false;
        if (navMeshAgent != null)
        {
            originalState = navMeshAgent.enabled;
            navMeshAgent.enabled = false;
        }

        if (m_TransformPosition)
        {
            m_Target.transform.position = m_Position;
        }

        if (m_TransformRotation)
        {
            m_Target.transform.rotation = m_Rotation;
        }

        if (m_TransformScale)
        {
            m_Target.transform.localScale = m_Scale;
        }
        if (navMeshAgent != null)
        {
            navMeshAgent.enabled = originalState;
        }
    }

    public override void OnPreview()
    {
        if (m_Target)
        {
            m_Position = m_Target.transform.position;
            m_Rotation = m_Target.transform.rotation;
            m_Scale = m_Target.transform.localScale;
        }
    }
}
