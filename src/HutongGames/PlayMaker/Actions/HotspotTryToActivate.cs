/*
 * Asks a character to try to activate a hotspot, then waits for either the hotspot's Finished
 * event or the character's ModeChanged event. Whichever comes first sends finishEvent and
 * finishes. Each handler removes both subscriptions, and OnExit removes them again, so neither
 * handler can fire into a later state.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Hotspot")]
    [Tooltip("Try To Activate The Specified Hotspot")]
    public class HotspotTryToActivate : FsmStateAction
    {
        [RequiredField]
        public Character character;
    
        public Hotspot hotspot;
    
        [Tooltip("Event to send when the action has been completed.")]
        public FsmEvent finishEvent;

        public override void Reset()
        {
            character = null;
            hotspot = null;
            finishEvent = null;
        }
        	
        public override void OnEnter()
        {
            // The subscriptions are made after TryToActivate returns, so an event raised during
            // this call is not caught.
            character.TryToActivate(hotspot, false);
            hotspot.Finished += OnHotspotFinished;
            character.ModeChanged += OnModeChanged;
        }

        public void OnModeChanged()
        {
            hotspot.Finished -= OnHotspotFinished;
            character.ModeChanged -= OnModeChanged;
            Fsm.Event(finishEvent);
            Finish();
        }
        
        public void OnHotspotFinished()
        {
            hotspot.Finished -= OnHotspotFinished;
            character.ModeChanged -= OnModeChanged;
            Fsm.Event(finishEvent);
            Finish();
        }

        public override void OnExit()
        {
            hotspot.Finished -= OnHotspotFinished;
            character.ModeChanged -= OnModeChanged;
        }
        /// <summary>
        /// Messages are concatenated. When both fields are null the result is "Character can't be
        /// null\nHotspot can't be null".
        /// </summary>
        public override string ErrorCheck()
        {
            string error = string.Empty;

            if (character == null)
                error += "Character can't be null";
            if (hotspot == null)
                error += "\nHotspot can't be null";

            return error;
        }
    }
}
