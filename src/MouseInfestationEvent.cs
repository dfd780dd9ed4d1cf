/*
 * Activates extra mice at random and sets the mouse money and score rewards.
 */
using UnityEngine;
using DG.Tweening;

public class MouseInfestationEvent : LevelEvent {
	public int ExtraMouseAmount = 0;
	public int MouseMoney;

	void Start () {
	
	}
	
	void Update () {
		
	}

	public override void StartEvent ()
	{
		Mouse[] mouses = Level.Current.Mouses;
		// Capped at two fewer than the mice present: with 6 mice and 10 requested, 4 are
		// activated.
		int mousesToSpawn = Mathf.Min(ExtraMouseAmount, mouses.Length - 2);
		while(mousesToSpawn > 0)
		{
			int mouse = Random.Range(0, mouses.Length);
			if(!mouses[mouse].gameObject.activeSelf)
			{
				mouses[mouse].gameObject.SetActive(true);
				mousesToSpawn--;
			}
		}
		Level.LevelStats.MouseMoney = MouseMoney;
		Level.LevelStats.MouseScore = 1;
	}
}
