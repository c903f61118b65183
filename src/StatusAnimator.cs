/*
 * On entering its animator state, copies the configured status onto the animated object's
 * Character.
 */
using UnityEngine;

public class StatusAnimator : StateMachineBehaviour
{
    public Status status;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<Character>().status = status;
    }
}
