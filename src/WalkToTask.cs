/*
 * Walks a target with a NavMeshAgent to a destination, setting the Animator's Walking flag and
 * tying its playback speed to the agent's speed. The walk ends when the agent has no path, when
 * the target comes within an accept range, or when the agent stays below speed 0.5 for over half a
 * second. In the last two cases the agent is stopped by setting its destination to where it
 * stands. OnSkip teleports the target instead.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.AI;

public class WalkToTask : Task
{
   	private Vector3             m_Destination;
    private GameObject          m_Target;
    /// <summary>
    /// Zero unless the three-argument constructor is used, which turns the range check off; it is
    /// not saved to JSON.
    /// </summary>
    private float               m_AcceptRange;

    private NavMeshAgent        m_NavMeshAgent;

	private Animator			m_Animator;

    private float               m_StuckSafetyTimer;

    public WalkToTask()
    {
    }

    public WalkToTask(GameObject target, Vector3 destination)
	{
        m_Target = target;
        m_Destination = destination;
	}

    public WalkToTask(GameObject target, Vector3 destination, float acceptRange)
    {
        m_Target = target;
        m_Destination = destination;
        m_AcceptRange = acceptRange;
    }

    public override bool OnStart()
    {
        if (m_Target)
        {
            m_NavMeshAgent= m_Target.GetComponent<NavMeshAgent>();
            if (m_NavMeshAgent != null)
            {
                m_NavMeshAgent.SetDestination(m_Destination);

                m_Animator = m_Target.GetComponent<Animator>();
                if (!m_Animator)
                {
                    m_Animator = m_Target.GetComponentInChildren<Animator>();
                }
                if (m_Animator != null)
                {
                    m_Animator.SetBool("Walking", true);
                }

                return false;
            }
        }

        // With no target or no NavMeshAgent the task finishes immediately, so OnUpdate always has
        // an agent.
        return true;
	}

	public override bool OnUpdate()
	{
        if (m_Animator != null)
        {
            // Animation speed follows the agent's speed, so the walk cycle slows and stops with
            // it; OnFinish puts the speed back to 1.
            m_Animator.speed = m_NavMeshAgent.velocity.magnitude;
        }

        if (m_NavMeshAgent.pathPending) //hack for edge cases
        {
            return false;
        }

        // Example: at 60 fps, about 31 frames in a row under speed 0.5 push the timer past 0.5
        // seconds and end the task; any faster frame resets it.
        if (m_NavMeshAgent.velocity.magnitude < 0.5f)
        {
            m_StuckSafetyTimer += Time.deltaTime;

            if (m_StuckSafetyTimer > 0.5f)
            {
                Debug.Log("Cancelled Walk Task because it got stuck!");
                m_NavMeshAgent.SetDestination(m_Target.transform.position);
                return true;
            }
        }
        else
        {
            m_StuckSafetyTimer = 0;
        }

        if (m_AcceptRange > 0 && Vector3.Distance(m_Target.transform.position,m_Destination) < m_AcceptRange)
        {
            m_NavMeshAgent.SetDestination(m_Target.transform.position);
            return true;
        }
        // With no range set, the walk ends when the agent reports no path.
        return m_NavMeshAgent.hasPath == false;
	}

	public Vector3 GetDestination()
	{
		return m_Destination;
	}

	public override void OnFinish()
	{
		if (m_Animator != null)
		{
            m_Animator.speed = 1;
		    m_Animator.SetBool("Walking",false);
		}
	}

	public override void OnCancel()
	{
        m_NavMeshAgent.SetDestination(m_Target.transform.position);
        OnFinish();
    }

    public override void OnSkip()
    {
        var navMeshAgent = m_Target.GetComponent<NavMeshAgent>();
        if (navMeshAgent)
        {
            navMeshAgent.enabled = false;
        }
        m_Target.transform.position = m_Destination;
        if (navMeshAgent)
        {
            navMeshAgent.enabled = true;
        }
    }

    public override void SaveToJSON(JSONObject saveObject)
    {
        if (m_Target != null)
        {
            saveObject.Add("character", m_Target.name);
        }

        saveObject.Add("destination", SimpleJSON.JSON.Vector3ToObject(m_Destination));
    }

    public override void LoadFromJSON(JSONObject loadObject)
    {
        if (loadObject["character"].IsString)
        {
            m_Target = GameObject.Find(loadObject["character"]);
        }

        if (loadObject["destination"].IsObject)
        {
            m_Destination = SimpleJSON.JSON.ObjectToVector3(loadObject["destination"].AsObject);
        }
    }
}
