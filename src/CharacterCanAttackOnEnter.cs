/*
 * On entering the animator state, increments the Character's attackCount and copies the configured
 * canAttack value onto it.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class CharacterCanAttackOnEnter : StateMachineBehaviour
{
    [Title("WARNING: This script update also attackCount")]
    public bool canAttack;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Character character = animator.GetComponent<Character>();
        character.attackCount++;
        character.canAttack = canAttack;
    }
}
