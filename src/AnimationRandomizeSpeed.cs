using UnityEngine;

/// <summary>
/// Sets the state to max speed on entry, then picks a random speed once the level scripts are
/// running.
/// </summary>
public class AnimationRandomizeSpeed : StateMachineBehaviour 
{
	public float minSpeed = 1;
	public float maxSpeed = 1;
	private bool m_initialized;

	private CentralManager m_centralManager;

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
	{
		animator.speed = maxSpeed;
		GameObject centralGo = GameObject.FindGameObjectWithTag("CentralSystems");
		m_centralManager = centralGo.GetComponent<CentralManager>();
		m_initialized = false;
	}

	// OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
	{
		// m_initialized is reset on every state entry, so each entry picks again.
		if(m_centralManager.mv_levelScriptsGo && !m_initialized)
		{
			animator.speed = RandomPP.Range(minSpeed, maxSpeed);
			m_initialized = true;
		}
	}
}
