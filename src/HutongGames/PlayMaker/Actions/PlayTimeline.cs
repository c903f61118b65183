/*
 * Plays the PlayableDirector on the target object. After Reset, exitOnTimelineFinished is true, so
 * the action stays active until the director reports Paused. With it off, the action finishes
 * straight after Play.
 */
using UnityEngine.Playables;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Utilities)]
    [Tooltip("Play Unity timeline.")]
    public class PlayTimeline : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(PlayableDirector))]
        [Tooltip("The game object to hold the unity timeline components.")]
        public FsmOwnerDefault gameObject;

        public bool exitOnTimelineFinished;
        private PlayableDirector timeline;

        public override void Reset()
        {
            exitOnTimelineFinished = true;
            gameObject = null;
        }
        
        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);

            timeline = go.GetComponent<PlayableDirector>();
            timeline.Play();
            
            if(!exitOnTimelineFinished)
                Finish();
        }

        public override void OnUpdate()
        {
            // A director that reached its end or was paused partway reports Paused, and either
            // case ends the action. A looping timeline keeps it running.
            if (timeline.state == PlayState.Paused)
                Finish();
        }
    }
}
