/*
 * Copies hasMovementsBlocked into the chosen character's hasMovementBlocked flag and finishes at
 * once. The flag stays set after the state exits until something else changes it.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Custom")]
    [Tooltip("Blocks the character movements, not Event System")]

    public class SetCharacterHasBlockedMovements: FsmStateAction
    {
        [Tooltip("Character affected")]
        public Character character;

        [Tooltip("Has movements blocked?")]
        public bool hasMovementsBlocked;

        public override void Reset()
        {
            hasMovementsBlocked = false;
            character = null;
        }

        public override void OnEnter()
        {
            character.hasMovementBlocked = hasMovementsBlocked;
            Finish();
        }
    }
}
