/*
 * Stops a continuously rotating wheel so that a cabin rests at the next multiple of 45 degrees,
 * walks the character into that cabin and parents it there, then eases the wheel back up to speed
 * and sends the finish event. OnEnter fixes the stop angle and turns off attacking, UI input and
 * the navigation agent. OnUpdate then runs an arriving, a stopped and a leaving phase, chosen by
 * flags. Leaving, hooked to the character's FinishedPath, moves the action from the stopped phase
 * to the leaving phase.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.AI;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Custom")]
	[Tooltip("Makes a Character move towards a Target. Optionally sends an event when successful. The Target can be specified as a Game Object or a world Position. If you specify both, then the Position is used as a local offset from the Object's Position.")]
	public class EnterFerrisWheel : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("The Character")]
		public Character character;

		[RequiredField]
		[CheckForComponent(typeof(Rotator))]
		[Tooltip("The Ferris Wheel")]
		public FsmGameObject rotatorGameObject;

		/// <summary>
		/// Eight cabin names: index i is the cabin at the stop spot when the wheel's z angle is
		/// i*45, and index 0 also stands for 360.
		/// </summary>
		[TooltipAttribute("Please insert all of the ferris wheel's cabins, according to index and angle")]
		[ArrayEditor(VariableType.String, "", 8)]
		public FsmArray cabins;

		[TooltipAttribute("Animation Curve for when the next cabin has to get to the activation spot")]
		public FsmAnimationCurve arrivingAnimationCurve;

		[TooltipAttribute("Animation Curve for when the cabin has to get off the activation spot")]
		public FsmAnimationCurve leavingAnimationCurve;

		[RequiredField]
		[CheckForComponent(typeof(UnityEngine.EventSystems.EventSystem))]
		public FsmGameObject eventSystem;

		/// <summary>
		/// Degrees before the stop angle where the slowdown begins; for example, a stop of 135 and
		/// a value of 10 start the easing at 125.
		/// </summary>
		public FsmFloat thresholdVariable;
		public FsmFloat arrivingLerpTime;
		public FsmFloat leavingLerpTime;

		[Tooltip("Event to send when the Finish Distance is reached.")]
		public FsmEvent finishEvent;

		private float arrivingThreshold;
		private bool actuatorRides;

		private float startAngle;
		private float arrivingDestinationAngle;
		private float timeCounter;
		private bool leaving;
		private bool stopped;
		private bool arriving;

		private UnityEngine.EventSystems.EventSystem eventSystemComponent;
		private Rotator rotator;

		public override void Reset()
		{
		}

		public override void OnEnter()
		{
			timeCounter = 0;
			// Once left empty, the character is the actuator of each run, not of the first.
			actuatorRides = actuatorRides || !character;
			character = actuatorRides ? Owner.GetComponent<Hotspot>().actuator : character;
			rotator = rotatorGameObject.Value.GetComponent<Rotator>();
			startAngle = rotator.rotatingObject.transform.eulerAngles.z <= 0 ? rotator.rotatingObject.transform.eulerAngles.z + 360 : rotator.rotatingObject.transform.eulerAngles.z;
			// Rounds up to the next multiple of 45: 100 gives 135, 315.5 gives 360, and 90 stays
			// 90.
			arrivingDestinationAngle = (Mathf.Ceil(startAngle / 45) * 45);
			arrivingThreshold = arrivingDestinationAngle - thresholdVariable.Value;
			eventSystemComponent = eventSystem.Value.GetComponent<UnityEngine.EventSystems.EventSystem>();

			character.canAttack = false;
			eventSystemComponent.enabled = false;
			character.agent.enabled = false;
		}

		public override void OnUpdate()
		{
			if (!stopped)
			{
				// Rotating
				var rot = rotator.rotatingObject.transform.eulerAngles;
				rot.z = rot.z <= 0 ? rot.z + 360 : rot.z;

				if (!leaving)
				{
					// Latching arriving means the slowdown's start angle is captured only once.
					if (!arriving && rot.z >= arrivingThreshold)
					{
						arriving = true;
						startAngle = rot.z;
					}

					if (arriving)
					{
						rotator.enabled = false;
						// The curve is sampled at elapsed/arrivingLerpTime; for example, start
						// 125, target 135 and a curve value of 0.5 put the wheel at 130.
						rot.z = Mathf.Lerp(startAngle, arrivingDestinationAngle, arrivingAnimationCurve.curve.Evaluate(timeCounter / arrivingLerpTime.Value));
						rotator.rotatingObject.transform.eulerAngles = rot;
						timeCounter += Time.deltaTime;

						if (timeCounter > arrivingLerpTime.Value)
						{
							timeCounter = 0;
							stopped = true;
							character.agent.enabled = true;
							NavMeshHit navHit;
							// A stop of 360 uses cabin 0 because 360/45 would be index 8, past the
							// end of the array; other stops use angle/45, so 135 gives index 3. If
							// CanMoveTo fails, there is no walk and Leaving seats the character at
							// once.
							if ((arrivingDestinationAngle != 360 && character.CanMoveTo(ReferencePortal.Get(cabins.stringValues[(int)arrivingDestinationAngle / 45]).transform.position, out navHit, -1.7f, false)) || (arrivingDestinationAngle == 360 && character.CanMoveTo(ReferencePortal.Get(cabins.stringValues[0]).transform.position, out navHit, -1.7f, false)))
							{
								character.Move(navHit.position, CharacterSettings.Instance.walkingSpeed);
								// Leaving runs when this walk ends and removes itself, so it fires
								// only once.
								character.FinishedPath += Leaving;
							}
							else
							{
								Leaving();
							}
						}
					}
				}
				else
				{
					// Rotating
					rot.z += Time.deltaTime * (Mathf.Lerp(0, rotator.rotationSpeed, leavingAnimationCurve.curve.Evaluate(timeCounter / leavingLerpTime.Value)));
					rotator.rotatingObject.transform.eulerAngles = rot;
					timeCounter += Time.deltaTime;

					if (timeCounter > leavingLerpTime.Value)
					{
						rotator.enabled = true;
						leaving = false;
						character.canAttack = true;
						eventSystemComponent.enabled = true;
						Finish();
						Fsm.Event(finishEvent);
					}
				}
			}
		}

		private void Leaving()
		{
			character.FinishedPath -= Leaving;
			character.agent.enabled = false;
			// Uses the same index rule as the walk target; parenting makes the character ride the
			// cabin, and a zero local position snaps it to the cabin's origin.
			character.transform.SetParent(arrivingDestinationAngle != 360 ? ReferencePortal.Get(cabins.stringValues[(int)arrivingDestinationAngle / 45]).transform : ReferencePortal.Get(cabins.stringValues[0]).transform);
			character.transform.localPosition = Vector3.zero;
			// These flags switch OnUpdate into the speed-up branch; timeCounter was already reset
			// when the cabin stopped.
			leaving = true;
			stopped = false;
			arriving = false;
		}
	}
}
