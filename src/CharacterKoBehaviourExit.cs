using UnityEngine;
using UnityEngine.AI;

public class CharacterKoBehaviourExit : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Character ch = animator.GetComponent<Character>();
        NavMeshAgent agent = ch.agent;
        animator.applyRootMotion = false;
        ch.AgentWarpToRoot(); // correct actuator model that has exited animation from hips movement, executed one frame before next animations start
        agent.updatePosition = true;
        ch.canMove = true;
        if (DebugSettings.Instance.animationDebugLogs)
            Debug.Log("StateExit " + animator.bodyPosition);
    }
}
