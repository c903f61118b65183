/*
 * Spins an object about its z axis at a steady speed while enabled; the ferris wheel actions turn
 * it off to ease the wheel onto a stop and back on to let it run.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
	public GameObject rotatingObject;
	// Degrees per second; positive values raise the z angle.
	public float rotationSpeed;

	void Update()
	{
		Vector3 rot = rotatingObject.transform.eulerAngles;
		rot.z += rotationSpeed * Time.deltaTime;
		rotatingObject.transform.eulerAngles = rot;
	}
}
