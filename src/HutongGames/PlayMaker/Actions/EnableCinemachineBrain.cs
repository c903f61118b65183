/*
 * Turns the CinemachineBrain on the target GameObject back on so its virtual cameras drive the
 * camera again. It then finishes and sends finishEvent at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Utilities)]
    [Tooltip("Disable cinemachine brain for cinematic moments")]
    public class EnableCinemachineBrain : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Cinemachine.CinemachineBrain))]
        [Tooltip("Cinemachine main camera")]
        public FsmOwnerDefault gameObject;

        public FsmEvent finishEvent;

        public override void Reset()
        {
            gameObject = null;
            finishEvent = null;
        }
        
        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);

            var cinemachineBrain = go.GetComponent<Cinemachine.CinemachineBrain>();
            // GetComponent is read without a check, so the target must carry the brain, as the
            // CheckForComponent attribute asks in the editor.
            cinemachineBrain.enabled = true;

            // The action is marked finished before the event is sent, so it counts as done whether
            // or not the event changes state.
            Finish();
            Fsm.Event(finishEvent);
        }

    }
}
