/*
 * Settings for examining a clue; ClueVisualizerCamera copies them into the shown ClueObject.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ClueVisualizerVariables", menuName = "Settings/ClueVisualizerVariables")]
public class ClueVisualizerVariables : ScriptableObject
{
	public float continuousRotationSpeed = 0.1f;
	public float handRotationMultiplier = 0.5f;
	public float maxRotationSpeed = 5;
	public float inertia = 0.1f;
	public float ignoredMovement = 0.5f;
}
