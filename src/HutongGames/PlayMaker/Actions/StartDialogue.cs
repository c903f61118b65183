/*
 * Starts the dialogue of the Character on the owner-default target through the dialogue manager,
 * optionally turning that character toward the player first. It then waits for the static
 * DialogueFinished event to send dialogueFinished and finish. trustShow is passed to Init
 * unchanged.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Dialogue")]
    public class StartDialogue : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Dialogue Manager Object")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Event fired on dialogue finished")]
        public FsmEvent dialogueFinished;

        [Tooltip("Turn to face player?")] public FsmBool turnToFacePlayer = true;
        
        public FsmBool trustShow = false;

        public override void Reset()
        {
            gameObject = null;
            turnToFacePlayer = true;
            dialogueFinished = null;
        }

        public override void OnEnter()
        {
            if (turnToFacePlayer.Value)
                Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Character>().SetRotation(Character.GetPlayer().transform.position);

            DialogueManager.Instance.Init(Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Character>().dialogue,
                trustShow.Value);
            // Because this is a static event, the handler is removed both in the callback and in
            // OnExit. Otherwise a later dialogue ending would call into this action after the
            // state has been left.
            DialogueManager.DialogueFinished += DialogueFinished;
        }

        public void DialogueFinished()
        {
            DialogueManager.DialogueFinished -= DialogueFinished;
            Fsm.Event(dialogueFinished);
            Finish();
        }

        public override void OnExit()
        {
            DialogueManager.DialogueFinished -= DialogueFinished;
        }
    }
}
