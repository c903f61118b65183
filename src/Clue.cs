/*
 * An Item asset that also references a GameObject, object3DView.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "clue", menuName = "Items/Clue")]
public class Clue : Item
{
	public GameObject object3DView;
}
