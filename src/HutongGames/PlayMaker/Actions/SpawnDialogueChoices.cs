/*
 * Shows a set of text choices through a DialogueUIManager. After the player picks one, it sends
 * the event whose name is at the same index as the chosen text. OnEnter spawns the choices.
 * OnUpdate waits until isChoosing is false, then starts a single coroutine that waits a real-time
 * delay based on the response length before mapping the response to an event. texts and
 * eventsNames are parallel arrays, and ErrorCheck requires them to have the same length.
 */
using System.Collections;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Dialogue")]
    public class SpawnDialogueChoices : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(DialogueUIManager))]
        [Tooltip("Dialogue Manager Object")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Text of the baloon")]
        [ArrayEditor(VariableType.String)]
        public FsmArray texts;

        [Tooltip("Name of events based on choice")]
        [ArrayEditor(VariableType.String)]
        public FsmArray eventsNames;

        private IEnumerator coroutine;
        private DialogueUIManager dialogueUIManager;

        public override void Reset()
        {
            gameObject = null;
            eventsNames = null;
            texts = null;
            coroutine = null;
        }

        public override void OnEnter()
        {
            // Cleared so a state that is entered again starts a new wait.
            coroutine = null;
            dialogueUIManager = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<DialogueUIManager>();
            dialogueUIManager.SpawnChoices(texts.stringValues);
        }

        public override void OnUpdate()
        {
            if (!dialogueUIManager.isChoosing)
            {
                // This guard allows only one coroutine per entry, even though OnUpdate keeps
                // running.
                if (coroutine == null)
                {
                    // For example, a 20-character response with a multiplier of 0.05 waits 1
                    // second. The wait uses unscaled time, so timeScale does not change it.
                    coroutine = FinishInSeconds(dialogueUIManager.responseText.Length*DialogueSettings.Instance.timeMultiplierPerCharacter);
                    StartCoroutine(coroutine);
                }
            }
        }

        IEnumerator FinishInSeconds(float t)
        {
            yield return new WaitForSecondsRealtime(t);

            // The first matching text wins. If no text equals the response, no event is sent.
            for (int i = 0; i < texts.Length; i++)
            {
                if (dialogueUIManager.responseText == texts.stringValues[i])
                {
                    Fsm.Event(eventsNames.stringValues[i]);
                    break;
                }
            }
        }

        public override string ErrorCheck()
        {
            string error = string.Empty;
            if (eventsNames.Length != texts.Length)
            {
                error += "eventsNames and texts must have the same lenght";
            }
            return error;
        }
    }
}
