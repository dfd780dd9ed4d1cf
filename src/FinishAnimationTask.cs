/*
 * A task whose only work is calling Finish on its TaskAnimation in OnFinish.
 */
using UnityEngine;

public class FinishAnimationTask : Task 
{
	private TaskAnimation m_Animation;

	public FinishAnimationTask()
	{
	}
	
	public FinishAnimationTask(TaskAnimation animation)
	{
		m_Animation = animation;
	}
	
	public override void OnFinish()
	{
		m_Animation.Finish();
	}
}
