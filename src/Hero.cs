using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;

/// <summary>
/// Main player controlled character.
/// </summary>
public class Hero : Character
{
	public static Hero Current;

	ClickHandler m_ClickHandler;

	public bool AllowFreeWalking = true;

	/// <summary>
	/// Current is set on every Awake, so the most recently loaded Hero wins.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		Current = this;

		// 99 gives the hero low avoidance priority, so other agents keep their path and the hero
		// steers around them.
		NavMeshAgent.avoidancePriority = 99;

		//Configure ClickHandler
		m_ClickHandler = gameObject.AddComponent<ClickHandler>();
		m_ClickHandler.ClickDownAnywhere = true;
		m_ClickHandler.ClickUpAnywhere = true;
		m_ClickHandler.OnClick += OnClick;
	}

	public override void Update()
	{
		base.Update();		
	}

	#region Inputs

	void OnClick(GameObject caller)
	{
		//Allow free walking when enabled, outside gameplay scenes, in free walk state and when there are no tasks active
		if (AllowFreeWalking && !Level.Current.IsGameplayScene && Level.Current.GetGameState() == GameState.FreeWalk && GetActiveTasks().Count == 0)
		{
			RaycastHit hit;
			Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit);
			// A ray that hits nothing leaves distance at 0, so a tap on empty space adds no walk
			// task.
			if (hit.distance > 0)
				AddTask(new WalkToTask(gameObject, hit.point), true);
		}
	}

	#endregion

}
