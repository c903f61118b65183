/*
 * Starts each ElementAction in the array, in order, on the owner-default target object. It
 * finishes in the same frame without waiting for any of them to complete.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("ElementAction")]
    [Tooltip("Starts an array of ElementAction")]
    public class StartElementAction : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [Tooltip("Actions to start")]
        public ElementAction[] actions;
        
        public override void Reset()
        {
            actions = null;
        }

        public override void OnEnter()
        {
            foreach (ElementAction action in actions)
            {
                action.StartAction(Fsm.GetOwnerDefaultTarget(gameObject));
            }
            Finish();
        }
    }
}
