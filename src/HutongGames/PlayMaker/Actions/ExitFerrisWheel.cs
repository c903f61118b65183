/*
 * Waits until the wheel brings the character's current cabin near its stop angle, then eases the
 * wheel onto that angle. It then unparents the character, moves it into a scene and walks it to
 * the owner's position before giving back input and rotation. OnEnter finds the cabin angle from
 * the character's parent, and OnUpdate watches the angle and runs the slowdown. GotOff, hooked to
 * FinishedPath, ends the action once the walk is over.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Custom")]
	[Tooltip("Makes a Character move towards a Target. Optionally sends an event when successful. The Target can be specified as a Game Object or a world Position. If you specify both, then the Position is used as a local offset from the Object's Position.")]
	public class ExitFerrisWheel : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("The Character")]
		public Character character;

		[RequiredField]
		[CheckForComponent(typeof(Rotator))]
		[Tooltip("The Ferris Wheel")]
		public FsmGameObject rotatorGameObject;

		[TooltipAttribute("Please insert all of the ferris wheel's cabins, according to index and angle")]
		[ArrayEditor(VariableType.String, "", 8)]
		public FsmArray cabins;

		[TooltipAttribute("Animation Curve for when the next cabin has to get to the activation spot")]
		public FsmAnimationCurve arrivingAnimationCurve;

		[RequiredField]
		[CheckForComponent(typeof(UnityEngine.EventSystems.EventSystem))]
		public FsmGameObject eventSystem;

		public FsmFloat thresholdVariable;
		public FsmFloat arrivingLerpTime;

		[Tooltip("Event to send when the Finish Distance is reached.")]
		public FsmEvent finishEvent;

		private float currentAngle;
		private float startArrivingDestinationAngle;
		private float timeCounter;
		private float cabinAngle;
		private float arrivingThreshold;

		private Rotator rotator;
		private bool stopped;
		private bool actuatorRides;
		private bool arriving;
		private UnityEngine.EventSystems.EventSystem eventSystemComponent;

		public override void Reset()
		{
			rotatorGameObject = null;
		}

		public override void OnEnter()
		{
			timeCounter = 0;
			// Once left empty, the character is the actuator of each run, not of the first.
			actuatorRides = actuatorRides || !character;
			character = actuatorRides ? Owner.GetComponent<Hotspot>().actuator : character;
			rotator = rotatorGameObject.Value.GetComponent<Rotator>();
			eventSystemComponent = eventSystem.Value.GetComponent<UnityEngine.EventSystems.EventSystem>();
			// Finds the cabin holding the character by comparing its parent with each named cabin;
			// index i maps to i*45, and index 0 becomes 360, so index 3 gives 135. If no cabin
			// matches, cabinAngle keeps its earlier value.
			for (int i = 0; i < cabins.stringValues.Length; i++)
			{
				if (ReferencePortal.Get(cabins.stringValues[i]).transform == character.transform.parent)
				{
					if (i == 0)
					{
						i = 8;
					}
					cabinAngle = i * 45;
					break;
				}
			}
			// For example, a cabin angle of 135 and a threshold of 10 give 125.
			arrivingThreshold = cabinAngle - thresholdVariable.Value;
		}

		public override void OnUpdate()
		{
			if (!stopped)
			{
				// Rotating
				var rot = rotator.rotatingObject.transform.eulerAngles;
				currentAngle = rot.z < 0 ? rot.z + 360 : rot.z;

				// The upper bound keeps the easing from starting once the wheel is already at or
				// past the cabin angle.
				if (!arriving && rot.z >= arrivingThreshold && rot.z < cabinAngle)
				{
					startArrivingDestinationAngle = currentAngle;
					arriving = true;
				}

				if (arriving)
				{
					rotator.enabled = false;
					// Input is turned off only when the slowdown starts, so the player keeps
					// control while waiting.
					eventSystemComponent.enabled = false;
					// For example, start 128, target 135 and a curve value of 0.5 give 131.5.
					rot.z = Mathf.Lerp(startArrivingDestinationAngle, (cabinAngle), arrivingAnimationCurve.curve.Evaluate(timeCounter / arrivingLerpTime.Value));
					rotator.rotatingObject.transform.eulerAngles = rot;
					timeCounter += Time.deltaTime;

					if (timeCounter > arrivingLerpTime.Value)
					{
						// stopped freezes OnUpdate during the walk; only GotOff clears it.
						stopped = true;
						character.storedHotspot = null;
						character.transform.parent = null;
						// Unparenting comes first because MoveGameObjectToScene works only on root
						// objects. The target scene's name is the active scene's name with
						// "source" removed, then trimmed.
						SceneManager.MoveGameObjectToScene(character.gameObject, SceneManager.GetSceneByName(SceneManager.GetActiveScene().name.Replace("source", string.Empty).Trim()));
						timeCounter = 0;

						character.agent.enabled = true;
						NavMeshHit navHit;
						// If no NavMesh point is found near the owner, there is no walk and GotOff
						// ends the action where the character stands.
						if (character.CanMoveTo(Owner.transform.position, out navHit, 0f, false))
						{
							character.Move(navHit.position, CharacterSettings.Instance.walkingSpeed);
							character.FinishedPath += GotOff;
						}
						else
						{
							GotOff();
						}
					}
				}
			}
		}

		private void GotOff()
		{
			// Unhooks so the handler serves only this walk; resetting the flags lets the action
			// run again from a clean start.
			character.FinishedPath -= GotOff;

			eventSystemComponent.enabled = true;
			character.canMove = true;
			rotator.enabled = true;
			stopped = false;
			arriving = false;
			Finish();
			Fsm.Event(finishEvent);
		}
	}
}
