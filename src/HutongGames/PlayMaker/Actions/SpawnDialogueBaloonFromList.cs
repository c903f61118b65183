/*
 * Shows one randomly chosen dialogue fragment as a world balloon over the owner-default target.
 * When the dialogue manager raises WorldBalloonFinished, it sends finishEvent and finishes. A
 * character with health at or below zero ends the action at once, with no balloon and no event.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Dialogue")]
    public class SpawnDialogueBaloonFromList : FsmStateAction
    {
        [RequiredField]
        [Tooltip("The entity which is supposed to have the balloon hover over them")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Text of the baloon")]
        public DialogueFragment[] dialogueFragments = new DialogueFragment[1];

        [Tooltip("Event to send when finished.")]
        public FsmEvent finishEvent;

        public override void Reset()
        {
            gameObject = null;
            finishEvent = null;
        }

        public override void OnEnter()
        {
            Character character = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Character>();
            if (character?.CurrentHealth <= 0)
            {
                Finish();
                return;
            }

            // Integer Random.Range excludes the upper bound, so three fragments give an index of
            // 0, 1 or 2. An empty array gives 0, and the indexing below then throws.
            int randomIndex = Random.Range(0, dialogueFragments.Length);
            DialogueManager.Instance.SpawnBalloon(dialogueFragments[randomIndex], Fsm.GetOwnerDefaultTarget(gameObject));
            DialogueManager.Instance.WorldBalloonFinished += FinishFunction;
        }

        void FinishFunction()
        {
            DialogueManager.Instance.WorldBalloonFinished -= FinishFunction;
            Fsm.Event(finishEvent);
            Finish();
        }

        public override void OnExit()
        {
            if (DialogueManager.Instance)
                DialogueManager.Instance.WorldBalloonFinished -= FinishFunction;
        }
    }
}
