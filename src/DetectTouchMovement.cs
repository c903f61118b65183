using GoogleARCore;
using UnityEngine;

public class DetectTouchMovement : MonoBehaviour
{
	// these configure how different touch gestures perform, such as:
	// how much the twist angle is scaled (pinchTurnRatio),
	// minimum distance before fingers are considered to be pinching/twisting
	// ( twist is prefixed with min, pinch is pinchDistance var ) etc.
	private const float pinchTurnRatio = 0.03141593f;
	private const float minTurnAngle = 0.43633232f;
	private const float pinchRatio = 1;
	private const float minPinchDistance = 0;
	private const float panRatio = 1;
	private const float minPanDistance = 0;
	
	public static float turnAngleDelta; // angle in degrees since last calc
	public static float turnAngle; // total angle since twist began
	public static float pinchDistanceDelta; // pinch amount since last calc
	public static float pinchDistance; //total pinch amount
	public static float dragDistanceDelta; //distance from last drag position to current drag position

	static Vector3 touch0start;
	
	public static void Calculate() {
		// reset pinch/twist values from last call
		pinchDistance = pinchDistanceDelta = 0;
		turnAngle = turnAngleDelta = 0;
		dragDistanceDelta = 0;
		
		// on touch pad, there are two important gestures:
		// 1. dragging: one finger down, moving it
		// 2. multi-finger slide: two (or more) fingers down, all
		//    moving in the same direction. a.k.a "pinch and twist"

		// when more than one finger is touching
		if (Input.touchCount == 2) {
			// should be bounded to 2 or less
			Touch touch0 = Input.touches[0];
			Touch touch1 = Input.touches[1];
			
			// if either finger has moved since last time
			// there are only two fingers so no need to test for index
			if (touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved) {
				// calculate distance between fingers right now
				pinchDistance = Vector2.Distance(touch0.position, touch1.position);
				// calcuate distance between fingers before last frame
				float priorDistance = Vector2.Distance(touch0.position - touch0.deltaPosition,
				                                       touch1.position - touch1.deltaPosition);
									                                       
				// subtract the two to get the amount of pinch
				pinchDistanceDelta = pinchDistance - priorDistance;
				
				// if pinch is too small, ignore it
				if (Mathf.Abs(pinchDistanceDelta) > minPinchDistance)
					pinchDistanceDelta *= pinchRatio;
				else
					pinchDistance = pinchDistanceDelta = 0;
				
				
				// calculate angle between finger one and two, now
				turnAngle = Angle(touch0.position, touch1.position);
				// calculate angle twixt 'em before last frame
				float priorAngle = Angle(touch0.position - touch0.deltaPosition,
				                         touch1.position - touch1.deltaPosition);
				
				// total change in angle during the last frame
				turnAngleDelta = Mathf.DeltaAngle(priorAngle, turnAngle);
				
				// if angle is too small, ignore it
				if (Mathf.Abs(turnAngleDelta) > minTurnAngle)
					turnAngleDelta *= DetectTouchMovement.pinchTurnRatio;
				else
					turnAngle = turnAngleDelta = 0;
			}
		} else if (Input.touchCount == 1) {
			// single touch, input is a drag gesture

			// pull first touch, for reference
			Touch touch0 = Input.touches[0];
			// if the touch has moved
			if (touch0.phase == TouchPhase.Moved) 
			{
				dragDistanceDelta = -touch0.deltaPosition.y;
			}
			else if(touch0.phase==TouchPhase.Began)
			{
				touch0start=touch0.position;
			}
		}
	}

	public static bool WasMoving()
	{
		return Input.touchCount > 0 && Vector2.Distance(Input.GetTouch(0).position, touch0start) >= 0.1f;
	}
	
	// calculates angle (in degrees) between an inertial and pos1 and pos2
	// where the points are a cardinal displacement, i.e. on a joystick or
	// screen touch where y increases upwards
	static float Angle(Vector2 pos1, Vector2 pos2) {
		// calculate vector between pos1 and pos2
		Vector2 from = pos2 - pos1;
		// the reference direction is the positive x axis of the screen
		Vector2 right = new Vector2(1,0);
		// measure degrees from the reference to the from vector
		float angle = Vector2.Angle(from, right);
		// 'from' might be on either side of the reference,
		// turn what we've got into a full-circle measure
		return (Vector3.Cross(from, right)).z > 0 ? 360- angle : angle;
	}
}
