using UnityEngine;

// Turns the hit character to face its attacker (Character.faceTargetWhenHit).
public class RotateToAttackerWhenHit : MonoBehaviour
{
	public void RotateToGameobject(GameObject attacker)
	{
		GetComponent<Character>().SetRotation(attacker.transform.position);
	}
}
