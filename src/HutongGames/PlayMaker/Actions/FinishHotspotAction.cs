/*
 * Ends the current effect of the owner's Hotspot. It can replace the exploration-mode and
 * action-mode effects, then calls OnFinished, sends finishEvent and finishes. Each replacement is
 * controlled by its own FsmBool flag. ShowExploration and ShowAction feed the HideIf attributes,
 * so each effect field is hidden in the editor while its flag is off. ErrorCheck checks in the
 * editor that any chosen effect is in the hotspot's own effect lists.
 */
using System;
using System.Linq;
using UnityEngine;
using HutongGames.PlayMaker.Variables;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Hotspot")]
    [Tooltip("Finishes the current hotspot effect and changes it with the next")]
    public class FinishHotspotAction : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Hotspot))]
        [Tooltip("The current hotspot")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Should this action set a new exploration mode effect?")]
        public FsmBool setExplorationMode;
        [HideIf("ShowExploration")]
        [Tooltip("The new exploration mode action. Leave empty to remove the next exploration mode action")]
        public Effect explorationMode;

        [Tooltip("Should this action set a new action mode effect?")]
        public FsmBool setActionMode;
        [HideIf("ShowAction")]
        [Tooltip("The new action mode action. Leave empty to remove the next action mode action")]
        public Effect actionMode;
        
        [Tooltip("Event to send when the action has been completed.")]
        public FsmEvent finishEvent;

        public override void Reset()
        {
            // Both flags start false, so a new action leaves both effects as they are.
            setExplorationMode = new FsmBool(false);
            setActionMode = new FsmBool(false);

            gameObject = null;
            explorationMode = null;
            actionMode = null;
            finishEvent = null;
        }

        public override void OnEnter()
        {
            Hotspot hotspot = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Hotspot>();
            // With the flag on, a null explorationMode clears the hotspot's exploration effect.
            if (setExplorationMode.Value)
            {
                hotspot.CurrentExplorationModeEffect = explorationMode;
            }
            if (setActionMode.Value)
            {
                hotspot.CurrentActionModeEffect = actionMode;
            }
            // The effects are assigned before OnFinished, so OnFinished already sees the new
            // effects.
            hotspot.OnFinished(); 
            Fsm.Event(finishEvent);
            Finish();
        }

        /// <summary>
        /// Returns true while setExplorationMode is off, and HideIf hides the field when it gets
        /// true.
        /// </summary>
        public bool ShowExploration()
        {
            return !setExplorationMode.Value;
        }

        public bool ShowAction()
        {
            return !setActionMode.Value;
        }
        
        public override string ErrorCheck()
        {
            // Messages are collected into one string so both problems can be shown together.
            string error = string.Empty;

            // Validation only runs when the owner-default target resolves; otherwise the empty
            // string means no error.
            if (Fsm.GetOwnerDefaultTarget(gameObject) != null)
            {
                Hotspot hotspot = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Hotspot>();

                // A null effect is accepted because it means "clear". Only a non-null effect
                // missing from the list is reported, whatever setExplorationMode is set to.
                if (explorationMode != null && !hotspot.explorationModeEffects.ToList().Contains(explorationMode))
                    error += $"{explorationMode.name} doesn't exists in current Hotspot \"Exploration Mode Effects\" list.\n" +
                             "Please add " + explorationMode.name +" to the list or change the parameter in this action.";

                if (actionMode != null && !hotspot.actionModeEffects.ToList().Contains(actionMode))
                {
                    // A blank line is added as a separator only when an exploration message
                    // already exists.
                    if (error != String.Empty)
                        error += "\n\n";
                    
                    error += $"{actionMode.name} doesn't exists in current Hotspot \"Action Mode Effects\" list.\n" +
                             "Please add " + actionMode.name +" to the list or change the parameter in this action.";
                }

            }
            return error;
        }
    }
}
