/*
 * On leaving the animator state, copies canMove onto the Character on the Animator's object.
 */
using UnityEngine;

public class CharacterCanMoveOnExit : StateMachineBehaviour
{
    public  bool canMove;

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<Character>().canMove = canMove;
    }
}
