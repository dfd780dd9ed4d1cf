/*
 * A task that destroys its target GameObject when it starts, returning true.
 */
using UnityEngine;

public class DestroyTask : Task
{
	private GameObject m_Target;

	public DestroyTask()
	{
	}
	
	public DestroyTask(GameObject target)
	{
		m_Target = target;
	}

	public override bool OnStart()
	{
		Object.Destroy(m_Target);

		return true;
	}
}
