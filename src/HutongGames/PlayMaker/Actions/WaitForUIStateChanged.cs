/*
 * Records the name of the UI state machine's current state on entry. Each update compares it with
 * the current name, and on a difference sends finishEvent and finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
    public class WaitForUIStateChanged : FsmStateAction
    {
        public FsmEvent finishEvent;

        private string currentState;

        public override void Reset()
        {
            finishEvent = null;
        }

        public override void OnEnter()
        {
            currentState = UIManager.instance.stateMachine.currentState.GetName();
        }

        public override void OnUpdate()
        {
            // States are compared by name only, so switching to another state with the same name
            // is not seen, and neither is a change and return within a single frame.
            if (UIManager.instance.stateMachine.currentState.GetName() != currentState)
            {
                Fsm.Event(finishEvent);
                Finish();
            }
        }
    }
}
