/*
 * A Weapon with starting ammo and an FXManager event name for firing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "firearm", menuName = "Items/Firearm")]
public class Firearm : Weapon
{
	public int startingAmmo;
	public string fireFXEventName;
}
