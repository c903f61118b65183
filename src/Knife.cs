/*
 * A Weapon asset with nothing of its own, made from the Items menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "knife", menuName = "Items/Knife")]
public class Knife : Weapon
{
}
