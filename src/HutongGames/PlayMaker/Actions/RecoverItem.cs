/*
 * Puts the stashed hidden items back into the player's inventory and clears the stash. It then
 * writes the player's health and inventory into the saved record for the selected character, sets
 * the selection from the player's person and saves. With no player, it only finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    public class RecoverItem : FsmStateAction
    {
        public override void OnEnter()
        {
            Character player = Character.GetPlayer();
            if (player != null)
            {
                player.inventory.items.AddRange(StoredGameDataManager.instance.GetHiddenItems());
                StoredGameDataManager.instance.SetHiddenItem(null);
                SelectableCharacter selectableCharacters = StoredGameDataManager.instance.storedGameData.currentLevelStatus.selectableCharacters;
                CharacterData characterData = StoredGameDataManager.instance.storedGameData.currentLevelStatus.charactersData[(int)selectableCharacters];
                characterData.health = player.CurrentHealth;
                // The saved record gets a new Inventory constructed from the player's inventory.
                characterData.inventory = new Inventory(player.inventory);
                StoredGameDataManager.instance.storedGameData.currentLevelStatus.selectableCharacters = GameDataSettings.Instance.PersonToSelectableCharacter(player.Person);
                StoredGameDataManager.instance.Save();
            }
            Finish();
        }
    }
}
