/*
 * On entering the animator state, copies canMove onto the Character on the Animator's object.
 */
using UnityEngine;

public class CharacterCanMoveOnEnter : StateMachineBehaviour
{
    public bool canMove;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<Character>().canMove = canMove;
    }
}
