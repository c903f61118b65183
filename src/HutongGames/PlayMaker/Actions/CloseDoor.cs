/*
 * Rotates a door back to its parent's rotation over a set time, marking the parent Door closed at
 * the start and sending the finish event after the last frame. OnEnter picks the duration and
 * starts a coroutine that interpolates each Euler angle once per frame.
 */
using HutongGames.PlayMaker;
using System.Collections;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Hotspot")]
	[Tooltip("Turns the hotspot gameObject to move to the z2Level.")]
	public class CloseDoor : FsmStateAction
	{
		[RequiredField]
        [CheckForComponent(typeof(Hotspot))]
		[Tooltip("The Door to Open")]
		public FsmOwnerDefault doorObject;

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
        /// Resolved in OnEnter and read by the coroutine, so it must be set before the coroutine
        /// starts.
        /// </summary>
        private GameObject door;
        private const float Epsilon = 0.2f;

        public override void Reset()
		{
            doorObject = null;
			finishEvent = null;
		}

		public override void OnEnter()
		{
            // The custom duration applies only when customRotationTime is ticked; otherwise the
            // shared default close time is used.
            float rotationTime = customRotationTime ? rotationSpeed.Value : CharacterSettings.Instance.doorDefaultCloseRotationTime;
            door = Fsm.GetOwnerDefaultTarget(doorObject);
            // The state is set to Close before any motion, so readers of the Door state see it
            // closed while it is still swinging.
            door.transform.parent.GetComponent<Door>().SetDoorState(DoorState.Close);
            StartCoroutine(CloseCor(rotationTime));
        }

        IEnumerator CloseCor(float rotationTimeValue)
        {
            Vector3 startingRot = door.transform.rotation.eulerAngles;
            // The closed pose is the parent's world rotation.
            Vector3 targetRot = door.transform.parent.rotation.eulerAngles;

            float t = 0f;
            float maxT = rotationTimeValue;
            float l = 0;
            while (t < maxT)
            {
                // t advances before the lerp, so the first frame already moves and the last one
                // can pass maxT; Mathf.LerpAngle clamps l to 1, so the door ends exactly on the
                // target.
                t += Time.deltaTime;

                l = t / maxT;

                // Each axis is interpolated on its own, the short way round; for example, y going
                // from 90 to 0 over 0.5 s is 45 after 0.25 s, and from 270 to 0 it is 315.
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
        /// Used by HideIf: the speed field is hidden while the default is in use.
        /// </summary>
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
