using UnityEngine;


[CreateAssetMenu(fileName = "status", menuName = "Character/Status")]
public class Status : ScriptableObject
{
	// Changes from base value are percentage (0.8 lower than base)?
	public bool percentageValue;
	public float combatModifier;
}
