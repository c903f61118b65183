/*
 * Animator state behaviours that carry a NavMeshAgent character across an off-mesh link with
 * animation instead of the agent. Enter stops the agent writing the position and turns on root
 * motion. Average or Move push the transform each frame, and CheckExit or Move clear an animator
 * bool once the link's end is near. Exit tells the Character the link is done.
 */
using UnityEngine;
using UnityEngine.AI;

public class CharacterOffLinkBehaviourAverage : StateMachineBehaviour
{
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Uses the first clip on layer 0, whatever layer this state runs on, so that layer needs a
        // playing clip.
        animator.transform.position += animator.GetCurrentAnimatorClipInfo(0)[0].clip.averageSpeed * Time.deltaTime;
    }
}

public class CharacterOffLinkBehaviourEnter : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        NavMeshAgent agent=animator.GetComponent<NavMeshAgent>();
        agent.updatePosition = false;

        animator.applyRootMotion = true;
        animator.SetBool("isRootAnimation", true);

    }
}

public class CharacterOffLinkBehaviourExit : StateMachineBehaviour
{
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Character character=animator.GetComponent<Character>();
        character.AnimationOffMeshLinkComplete();

        animator.SetBool("isRootAnimation", false);

        if (DebugSettings.Instance.animationDebugLogs)
            Debug.Log("StateExit " + animator.bodyPosition);
    }
}

public class CharacterOffLinkBehaviourMove : StateMachineBehaviour
{
    public string boolName;
    public AnimationCurve xCurve,zCurve,yCurve;
    public float threshold=1f;

    NavMeshAgent agent;
    Vector3 endPos;
    float startVel;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        agent = animator.GetComponent<NavMeshAgent>();
        endPos = agent.currentOffMeshLinkData.endPos;
        startVel = agent.speed;

    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float t = stateInfo.normalizedTime;
        // Curves are sampled at normalized time and scaled by the speed captured on entry. Curve
        // values (0, 1, 2) with speed 3.5 and deltaTime 0.02 move the character by (0, 0.07,
        // 0.14).
        animator.transform.position += new Vector3(xCurve.Evaluate(t), yCurve.Evaluate(t), zCurve.Evaluate(t)) * Time.deltaTime*startVel;

        // Only height is compared, so with the default threshold of 1 the bool clears once the
        // character is within 1 unit vertically of the link end.
        if(Mathf.Abs(animator.transform.position.y-endPos.y)<threshold)
            animator.SetBool(boolName, false);
    }
}

public class CharacterOffLinkCheckExit : StateMachineBehaviour
{
    Character character;
    NavMeshAgent agent;
    Vector3 endPos;

    public string boolName=string.Empty;
    public float range=0.1f;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        character = animator.GetComponent<Character>();
        agent = animator.GetComponent<NavMeshAgent>();
        endPos = agent.currentOffMeshLinkData.endPos;

    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float dist=Vector3.Distance(animator.rootPosition, endPos);

        if(dist<range)
            animator.SetBool(boolName, false);
    }
}
