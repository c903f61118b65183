/*
 * Starts either the share or the no-share dialogue for the current level, chosen by share. It then
 * waits for DialogueFinished to send dialogueFinished and finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Dialogue")]
    public class StartMeetingDialogue : FsmStateAction
    {
        [Tooltip("Check this for Share dialogue, uncheck for no share dialogue")]
        public bool share;

        [Tooltip("Event fired on dialogue finished")]
        public FsmEvent dialogueFinished;

        public override void Reset()
        {
            dialogueFinished = null;
        }

        public override void OnEnter()
        {
            // The level index is read as one-based: level 1 uses element 0 of the chosen array.
            // Both arrays therefore need one entry per level, starting at level 1.
            if (share)
                DialogueManager.Instance.Init(GameDataSettings.Instance.shareDialogue[StoredGameDataManager.instance.GetCurrentLevelIndex()-1], true);
            else
                DialogueManager.Instance.Init(GameDataSettings.Instance.noShareDialogue[StoredGameDataManager.instance.GetCurrentLevelIndex()-1], true);
            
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
