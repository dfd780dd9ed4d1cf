/*
 * Cat variant of the pet's action picker, with the same probability bands and animation triggers
 * but different wait lengths.
 */
using UnityEngine;

public class PetAnimalCat : PetAnimal {

	public override void PickNewAction(params object[] args)
	{
		// Waits are 8.5, 6, 6, 6.5 and 3 seconds for Special1 to Special5; a roll of 0.8 or more
		// skips the action.
		float random = Random.Range(0f, 1f);
		if(random < 0.8f && Level.Current.GetGameState() == GameState.FreeWalk)
		{
			if(random < 0.15f)
			{
				AddTask(new WaitTask(8.5f), true);
				Animator.SetTrigger("Special1");
			}
			else if(random < 0.3f){
				AddTask(new WaitTask(6f), true);
				Animator.SetTrigger("Special2");
			}
			else if((random < 0.45f)){
				AddTask(new WaitTask(6), true);
				Animator.SetTrigger("Special3");
			}
			else if(random < 0.6f){
				AddTask(new WaitTask(6.5f), true);
				Animator.SetTrigger("Special4");
			}
			else{
				AddTask(new WaitTask(3), true);
				Animator.SetTrigger("Special5");
			}
		}

		AddTask(new CallTask(GoToNewLocation), true);
	}
}
