/*
 * Swings a door open by a set yaw away from its actuator over a set time, marking the parent Door
 * open at the start and sending the finish event when the coroutine ends. OnEnter takes the angle
 * and duration from the custom fields or the shared defaults and works out the target rotation. It
 * then starts a coroutine that interpolates the Euler angles every frame.
 */
using HutongGames.PlayMaker;
using System.Collections;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Hotspot")]
	[Tooltip("Turns the hotspot gameObject to move to the z2Level.")]
	public class OpenDoor : FsmStateAction
	{
		[RequiredField]
        [CheckForComponent(typeof(Hotspot))]
		[Tooltip("The Door to Open")]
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
        /// Computed in OnEnter and read by the coroutine as its end pose.
        /// </summary>
        private Quaternion targetRotation;
        GameObject door;
        private const float Epsilon = 0.01f;

		public override void Reset()
		{
            doorObject = null;
			finishEvent = null;
		}

		public override void OnEnter()
		{
            float rotationAdds = customRotationAdded ? rotationAdded.Value : CharacterSettings.Instance.doorDefaultRotationAdded;
            float rotationTime = customRotationTime ? rotationSpeed.Value : CharacterSettings.Instance.doorDefaultOpenRotationTime;

            door = Fsm.GetOwnerDefaultTarget(doorObject);
            // The sign depends on which side of the door the actuator stands along x: if the
            // door's x is greater, it turns by minus the amount, otherwise by plus it, so an added
            // 90 gives -90 or +90 on y.
            Vector3 amount = door.transform.position.x > door.GetComponent<Hotspot>().actuator.transform.position.x ? new Vector3(0, -rotationAdds, 0) : new Vector3(0, rotationAdds, 0);
            // Adding to the current Euler angles makes the swing relative to where the door is
            // now, not to a fixed pose.
            targetRotation = Quaternion.Euler(door.transform.rotation.eulerAngles + amount);
			// The state is set to Open before the motion starts, so it reads as open during the
			// whole swing.
			door.transform.parent.GetComponent<Door>().SetDoorState(DoorState.Open);
            StartCoroutine(OpenCor(rotationTime));
        }

		IEnumerator OpenCor(float rotationTimeValue)
		{
            Vector3 startingRot = door.transform.rotation.eulerAngles;
            Vector3 targetRot = targetRotation.eulerAngles;

            float t = 0f;
            float maxT = rotationTimeValue;
            float l = 0;
            while (t < maxT)
            {
                // Uses the same timing as closing: l passes 1 on the final frame and LerpAngle
                // clamps it, so the door lands exactly on the target rotation, turning the short
                // way round even where the angles cross 0.
                t += Time.deltaTime;

                l = t / maxT;

                Vector3 currentRot = new Vector3(
                Mathf.LerpAngle(startingRot.x, targetRot.x, l),
                Mathf.LerpAngle(startingRot.y, targetRot.y, l),
                Mathf.LerpAngle(startingRot.z, targetRot.z, l));

                door.transform.rotation = Quaternion.Euler(currentRot.x, currentRot.y, currentRot.z);
                yield return null;
            }

            Finish();
            Fsm.Event(finishEvent);
        }

        /// <summary>
        /// HideIf handlers: each returns true while its custom flag is off, which hides the
        /// matching field in the inspector.
        /// </summary>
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
