/*
 * Pet that roams by chaining tasks: walk to a random point, pick an action, then queue
 * GoToNewLocation again. Queued work cancels its tasks and blocks further work until OnWorkFinish
 * resumes the loop, with love particles playing during the work.
 */
using UnityEngine;

public class PetAnimal : Character {
	public enum PetAction
	{
		Idle = 0,
		Cries,
		Play
	}

	public Vector3 WalkableCenter;
	public Vector3 WalkableSize;
	public ParticleSystem LoveParticles;

	private bool m_WorkQueued;

	void Start()
	{
		GoToNewLocation();
	}

	public void GoToNewLocation(params object[] args)
	{
		AddTask(new WalkToTask(gameObject, GetRandomWalkPosition()), true);
		AddTask(new CallTask(PickNewAction), true);
	}

	public virtual void PickNewAction(params object[] args)
	{
		// Bands: below 0.15 gives Special1 for 6 s, then Special2 for 12 s, Special3 for 6 s,
		// Special4 for 5 s up to 0.6, and Special5 for 3 s up to 0.8; a roll of 0.8 or more, or
		// any roll outside free walk, goes straight back to walking.
		float random = Random.Range(0f, 1f);
		if(random < 0.8f && Level.Current.GetGameState() == GameState.FreeWalk)
		{
			if(random < 0.15f)
			{
				AddTask(new WaitTask(6f), true);
				Animator.SetTrigger("Special1");
			}
			else if(random < 0.3f){
				AddTask(new WaitTask(12), true);
				Animator.SetTrigger("Special2");
			}
			else if((random < 0.45f)){
				AddTask(new WaitTask(6), true);
				Animator.SetTrigger("Special3");
			}
			else if(random < 0.6f){
				AddTask(new WaitTask(5), true);
				Animator.SetTrigger("Special4");
			}
			else{
				AddTask(new WaitTask(3), true);
				Animator.SetTrigger("Special5");
			}
		}

		AddTask(new CallTask(GoToNewLocation), true);
	}

	Vector3 GetRandomWalkPosition()
	{
		// WalkableSize is a half extent on each axis: center (0,0,0) with size (2,0,1) gives x in
		// −2..2, y of 0 and z in −1..1.
		return new Vector3
		{
			x = WalkableCenter.x + Random.Range(-WalkableSize.x, WalkableSize.x),
			y = WalkableCenter.y + Random.Range(-WalkableSize.y, WalkableSize.y),
			z = WalkableCenter.z + Random.Range(-WalkableSize.z, WalkableSize.z)
		};
	}

	public override bool HasWorkFor(Character character)
	{
		return !m_WorkQueued;
	}

	public override void OnWorkQueued()
	{
		m_WorkQueued = true;
		CancelAllTasks();
	}

	public override bool OnWorkStart(WorkTask task)
	{
		if(LoveParticles)
		{
			LoveParticles.Play();
		}
		task.WorkDuration = WorkDuration;
		return base.OnWorkStart(task);
	}

	public override void OnWorkFinish(WorkTask task)
	{
		m_WorkQueued = false;
		if(LoveParticles)
		{
			LoveParticles.Stop();
		}
		PickNewAction();
	}
}
