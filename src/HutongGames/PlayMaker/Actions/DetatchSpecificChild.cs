/*
 * When the state is entered, unparents either the assigned transform or, if none is set, the
 * actuator of the Hotspot on the FSM owner, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Custom")]
    [Tooltip("Detatch a specific child from its parent transform.")]
    public class DetatchSpecificChild : FsmStateAction
    {
        [RequiredField]
        [Tooltip("The transform that be detatched. If the new child is empty, the actuator is used instead.")]
        public Transform child;
        
        public override void OnEnter()
        {
            // Without an assigned child, the FSM owner must carry a Hotspot whose actuator is set.
            Transform detached = child ? child : Fsm.Owner.gameObject.GetComponent<Hotspot>().actuator.transform;
            detached.parent = null;
            Finish();
        }
    }
}
