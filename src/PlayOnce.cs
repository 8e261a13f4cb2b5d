using UnityEngine;

/// <summary>
/// Clears the PlayOnce flag when the state exits so the animation does not loop back in.
/// </summary>
public class PlayOnce : StateMachineBehaviour
{
	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		animator.SetBool("PlayOnce", false);
	}
}
