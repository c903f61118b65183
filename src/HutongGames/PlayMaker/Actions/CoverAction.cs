/*
 * PlayMaker action on a cover hotspot that turns the hotspot's actuator to one side and puts it
 * into cover, using coverData from the nearest CoverGenerator parent. It then sends finishEvent
 * and finishes in the same frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Hotspot")]
    [Tooltip("Move the player to a side of the cover object")]
    public class CoverAction : FsmStateAction
    {
        [RequiredField]
        [Tooltip("The cover object")]
        public FsmOwnerDefault coverChild;
        
        [Tooltip("Event to send when the Finish Distance is reached.")]
        public FsmEvent finishEvent;
        
        public override void Reset()
        {
            coverChild = null;
            finishEvent = null;
        }
        
        public override void OnEnter()
        {
            var child = Fsm.GetOwnerDefaultTarget(coverChild);
            var hotspot = child.GetComponent<Hotspot>();
            var ch = hotspot.actuator;
            
            // do not cover if hotspot is saved and character is another one
            if (!Hotspot.storedHotspots.ContainsKey(hotspot) ||
                Hotspot.storedHotspots.ContainsKey(hotspot) && Hotspot.storedHotspots[hotspot] == ch)
            {
                // Only the x axis decides the side. Cover at x 5 and a character at x 3 gives
                // right, so the facing point is one unit to the character's right. Equal x also
                // gives right.
                var dir = child.transform.position.x - ch.transform.position.x >= 0
                    ? Vector3.right
                    : Vector3.left;
                var pos = ch.transform.position + dir;

                ch.SetRotation(pos);
                ch.Cover(child.GetComponentInParent<CoverGenerator>().coverData);
            }

            // Sent whether or not the cover step ran, so the FSM moves on either way.
            Fsm.Event(finishEvent);
            Finish();
        }
    }
}
