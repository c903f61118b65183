using UnityEngine;

public abstract class Weapon : Item
{
	public int damage;
	public Range animationAttackDelay;

	// Equips the weapon: it becomes the user's equipped weapon of its kind and goes into the hands.
	public override void Use(Character user)
	{
		if (this is Firearm firearm)
			user.equippedFirearm = firearm;
		else if (this is Knife knife)
			user.equippedKnife = knife;
		user.HeldWeapon = this;
	}
}
