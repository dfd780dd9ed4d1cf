/*
 * Base for level events; holds display data, and StartEvent does nothing by default.
 */
using UnityEngine;
using DG.Tweening;

public class LevelEvent : MonoBehaviour {
	public string Title;
	public string Description;
	public Sprite Icon;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public virtual void StartEvent()
	{

	}
}
