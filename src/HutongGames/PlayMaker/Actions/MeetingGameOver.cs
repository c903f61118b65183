/*
 * Turns every non-player character hostile for a game-over meeting. Each one gets the enemy
 * faction, a set health, extra items, a held weapon and an attack effect on its hotspot, and the
 * player's health is set as well. Nothing changes when no player is found, and the action finishes
 * in the same frame either way.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class MeetingGameOver : FsmStateAction
    {
        public int alliesTargetHealth;
        public Item[] alliesAddToInventory;
        public Weapon alliesEquippedWeapon;

        public int playerTargetHealth;

        public override void OnEnter()
        {
            Character player = Character.GetPlayer();

            if (player != null)
            {
                foreach (var character in Character.allCharacters)
                {
                    if (character != player)
                    {
                        character.faction = Settings.Instance.enemy;
                        character.CurrentHealth = alliesTargetHealth;
                        // AddRange appends to the list directly, so each run adds the same items
                        // again; an empty array adds nothing.
                        character.inventory.items.AddRange(alliesAddToInventory);
                        // HeldWeapon is set even when null. The equipped slot is only updated for
                        // a Firearm or a Knife; any other weapon type leaves both slots as they
                        // were.
                        character.HeldWeapon = alliesEquippedWeapon;
                        if (alliesEquippedWeapon != null)
                        {
                            if (alliesEquippedWeapon is Firearm)
                            {
                                character.equippedFirearm = (Firearm) alliesEquippedWeapon;
                            }
                            else if (alliesEquippedWeapon is Knife)
                            {
                                character.equippedKnife = (Knife) alliesEquippedWeapon;
                            }
                        }

                        Hotspot hotspot = character.GetComponent<Hotspot>();
                        hotspot.CurrentExplorationModeEffect = null;
                        // The exploration effect is cleared. The action effect becomes the first
                        // Attack in actionModeEffects, or null when there is none.
                        hotspot.CurrentActionModeEffect = hotspot.actionModeEffects.ToList().Find(effect => effect is Attack);
                    }
                }

                player.currentHealth = playerTargetHealth;
            }
            Finish();
        }
    }
}
