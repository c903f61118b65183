/*
 * Plays the actuator's slam animation and, when that animation raises its event, swings the door
 * with an iTween rotation. It also tells the parent Door which side the slam came from and marks
 * the door open. OnEnter only subscribes and fires the trigger. All door work happens in Slam,
 * which unsubscribes itself and then sends the finish event.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Hotspot")]
	[Tooltip("Rotate the hotspot gameobject")]
	public class SlamDoor : FsmStateAction
	{
		[RequiredField]
        [CheckForComponent(typeof(Hotspot))]
        [Tooltip("The Door to Slam")]
		public FsmOwnerDefault doorObject;

        [Tooltip("Set this as true if the rotation to be added to the Y axis must be custom, leave unchecked to use the default value")]
        public bool customRotationAdded;

        [HideIf("CheckRotationAdded")]
        [Tooltip("The door's rotation added on the Y axis")]
        public FsmFloat rotationAdded;

        [Tooltip("Set this as true if the speed of the rotation animation must be custom, leave unchecked to use the default value")]
        public bool customRotationTime;

        [HideIf("CheckRotationSpeed")]
        [Tooltip("The door's rotation speed")]
        public FsmFloat rotationSpeed;

        [Tooltip("Set this as true if the speed of the rotation animation must be custom, leave unchecked to use the default value")]
        public bool customRotationEase;

        [HideIf("CheckRotationEase")]
        [Tooltip("The door's animation ease type")]
        public iTween.EaseType rotationEase;

        [Tooltip("Event to send when the Finish Distance is reached.")]
		public FsmEvent finishEvent;

        /// <summary>
        /// Holds the handler added in OnEnter so that Slam can remove that same subscription.
        /// </summary>
        private System.Action SlamAction;
        
        public override void Reset()
		{
            doorObject = null;
            finishEvent = null;
        }

        void Slam()
        {
            // Each setting falls back to the shared slam default unless its custom flag is ticked.
            float rotationAdds = customRotationAdded ? rotationAdded.Value : CharacterSettings.Instance.doorDefaultRotationAdded;
            float rotationTime = customRotationTime ? rotationSpeed.Value : CharacterSettings.Instance.doorDefaultSlamRotationTime;
            iTween.EaseType animType = customRotationEase ? rotationEase : CharacterSettings.Instance.doorDefaultSlamRotationEase;
            Direction direction;
            var door = Fsm.GetOwnerDefaultTarget(doorObject);
            Hotspot hotspot = door.GetComponent<Hotspot>();
            hotspot.actuator.NotifyNearbyCharacters(null);
            Vector3 amount = Vector3.up;
            // When the door's x is greater than the actuator's, the yaw is negative and the
            // direction is Right; otherwise it is positive and Left. For example, an added 100
            // gives -100 about y for Right.
            if (door.transform.position.x > door.GetComponent<Hotspot>().actuator.transform.position.x)
            {
                amount *= -rotationAdds;
                direction = Direction.Right;
            }
            else
            {
                amount *= rotationAdds;
                direction = Direction.Left;
            }
            
            // RotateAdd turns the door relative to its current rotation and animates on its own,
            // so the event and Finish below run before the swing ends.
            iTween.RotateAdd(door, iTween.Hash("amount", amount, "time", rotationTime, "easetype", animType));
            door.GetComponentInParent<Door>().Slam(direction);
            door.transform.parent.GetComponent<Door>().SetDoorState(DoorState.Open);
            var actuator = Owner.GetComponent<Hotspot>().actuator;
            // Unsubscribing here means the slam runs once, even if the animation raises more
            // events.
            actuator.AnimationEvent -= SlamAction;
            Fsm.Event(finishEvent);
            Finish();
        }

		public override void OnEnter()
		{
            Character actuator = Owner.GetComponent<Hotspot>().actuator;
            SlamAction = Slam;
            // The handler must be attached before the trigger is set, so it is in place when the
            // animation raises its event.
            actuator.AnimationEvent += SlamAction;
            actuator.animator.SetTrigger("Slam");
		}

        public override void OnExit()
        {
            Owner.GetComponent<Hotspot>().actuator.AnimationEvent -= SlamAction;
        }

        public bool CheckRotationAdded()
        {
            return !customRotationAdded;
        }

        public bool CheckRotationSpeed()
        {
            return !customRotationTime;
        }

        public bool CheckRotationEase()
        {
            return !customRotationEase;
        }
    }
}
