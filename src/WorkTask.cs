/*
 * Turns a character to face a work object and hands the work to that object through OnWorkStart,
 * OnWorkUpdate and OnWorkFinish. When WorkDuration is positive, the task also ends once a timer
 * reaches it; the timer advances by frame time multiplied by the character's WorkSpeed.
 */
using SimpleJSON;
using UnityEngine;

public class WorkTask : Task
{
    public float            WorkDuration;
    
    private WorkObject		m_WorkObject;
    private Character       m_WorkCharacter;
    private float           m_WorkTimer;

    public WorkTask()
    {
    }

    public WorkTask(WorkObject workObject, Character workCharacter)
	{
		m_WorkObject = workObject;
        m_WorkCharacter = workCharacter;
	}

	public Character GetWorkCharacter()
	{
		return m_WorkCharacter;
	}

	public WorkObject GetWorkObject()
	{
		return m_WorkObject;
	}

	public override bool OnStart()
	{
        if (m_WorkCharacter)
        {
            m_WorkCharacter.transform.LookAt(new Vector3(m_WorkObject.transform.position.x, m_WorkCharacter.transform.position.y, m_WorkObject.transform.position.z));
        }

        if (m_WorkObject)
		{
			return m_WorkObject.OnWorkStart(this);;
		}

		return true;
	}

	public override bool OnUpdate()
	{
        if (WorkDuration > 0)
        {
            
            // Example: WorkDuration 4 with WorkSpeed 2 ends after about 2 seconds; a zero duration
            // leaves the end to the work object.
            m_WorkTimer += Time.deltaTime * m_WorkCharacter.WorkSpeed;
            if (m_WorkTimer >= WorkDuration)
            {
                return true;
            }
        }

        return m_WorkObject.OnWorkUpdate(this);
	}

	public override void OnFinish()
	{
		if (m_WorkObject)
		{
		    m_WorkObject.OnWorkFinish(this);
		}
	}
}
