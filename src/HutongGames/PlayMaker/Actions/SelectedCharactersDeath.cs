/*
 * Waits until every listed character has died. OnEnter counts the living ones and subscribes to
 * each one's Died event. Each death lowers the count, and at zero the action finishes and sends
 * finishEvent. OnExit unsubscribes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Utilities)]
    [Tooltip("Send and fsm event when characters in list have died")]
    public class SelectedCharactersDeath : FsmStateAction
    {
        public Character[] characters;
        
        [Tooltip("Event to send when characters in list have died")]
        public FsmEvent finishEvent;

        private int counter;

        public override void Reset()
        {
            finishEvent = null;
        }
        
        public override void OnEnter()
        {
            // The count starts at the array length and drops for each entry that is missing or
            // already dead. Three entries with one at 0 health give 2, so two deaths finish the
            // action. An empty array finishes at once.
            counter = characters.Length;

            for (int i = 0; i < characters.Length; i++)
            {
                if (characters[i] == null)
                {
                    // A null entry is replaced by the player inside the array itself, so the
                    // player stays in the list on later entries.
                    characters[i] = Character.GetPlayer();
                    if (characters[i] == null)
                    {
                        counter--;
                        continue;
                    }
                }

                // Health of zero or below counts as already dead, so no handler is added for that
                // character.
                if (characters[i].CurrentHealth > 0)
                    characters[i].Died += OnCharacterDie;
                else
                    counter--;
            }
            
            if (counter <= 0)
            {
                Finish();
                Fsm.Event(finishEvent);
            }
        }

        public override void OnExit()
        {
            foreach (Character character in characters)
            {
                if (character != null)
                    character.Died -= OnCharacterDie;
            }
        }

        private void OnCharacterDie()
        {
            counter--;
            if (counter <= 0)
            {
                Finish();
                Fsm.Event(finishEvent);
            }
        }

    }
}
