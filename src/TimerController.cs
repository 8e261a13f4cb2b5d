/*
 * Clears the animator's AddTime bool whenever the state it is attached to exits.
 */
using UnityEngine;

public class TimerController : StateMachineBehaviour {

	public TimerController () {}
	
	public override void OnStateExit (Animator animator , AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool("AddTime",false);
	}
}
