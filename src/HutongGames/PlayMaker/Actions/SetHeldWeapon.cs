/*
 * Sets the held weapon of the assigned character, or else the owner Hotspot's actuator, to its
 * equipped firearm, its equipped knife or nothing, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Character")]
	[Tooltip("Sets a character's held weapon. Leave the character field empty to set the actuator's held weapon.")]
	public class SetHeldWeapon : FsmStateAction
	{
		[RequiredField]
		public bool setHeldWeaponToFirearm;
		public bool setHeldWeaponToKnife;

		[Tooltip("Character whose held weapon needs to be set. Leave the character field empty to set the actuator's held weapon")]
		public Character character;

		public override void Reset()
		{
			setHeldWeaponToFirearm = false;
			setHeldWeaponToKnife = false;
			character = null;
		}

		public override void OnEnter()
		{
			var ch = character ? character : Fsm.Owner.gameObject.GetComponent<Hotspot>().actuator;
			// The second assignment wins. Both flags true gives the knife, firearm alone gives the
			// firearm, and both false leaves the character empty-handed.
			ch.HeldWeapon = setHeldWeaponToFirearm ? ch.equippedFirearm : null;
			ch.HeldWeapon = setHeldWeaponToKnife ? ch.equippedKnife : ch.HeldWeapon;


			Finish();
		}
	}
}
