/*
 * Animator state behaviour that feeds the NavMeshAgent's current speed into the MovingSpeed
 * parameter on every state update, and picks a new AttackRandom value when the state exits.
 */
using UnityEngine;
using UnityEngine.AI;


public class CharacterAnimatorBehaviour : StateMachineBehaviour
{
    private float runSpeed;
    private float walkSpeed;
    public int maxAttacks = 1;

    private void OnEnable()
    {
        runSpeed = CharacterSettings.Instance.runningSpeed;
        walkSpeed = CharacterSettings.Instance.walkingSpeed;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var agent = animator.GetComponent<NavMeshAgent>();

        // InverseLerp clamps to 0..1. With runSpeed 6, a velocity of 3 gives 0.5, and anything at
        // or above 6 gives 1.
        var targetSpeed = Mathf.InverseLerp(0, runSpeed, agent.velocity.magnitude);

        animator.SetFloat("MovingSpeed", 
                            targetSpeed);

    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The integer Range excludes its maximum, so maxAttacks 3 yields 0, 1 or 2, and the
        // default of 1 always yields 0.
        animator.SetInteger("AttackRandom", UnityEngine.Random.Range(0, maxAttacks));
    }
}
