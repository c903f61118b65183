using UnityEngine;

[CreateAssetMenu(fileName = "item", menuName = "Items/Item")]
public class Item : ScriptableObject
{
	public DialogueFragment itemName;
	public int value;
	public Sprite inventorySprite;
	public Sprite inventoryPreview;

	// A plain item has no use of its own; weapons override this to equip themselves.
	public virtual void Use(Character user)
	{
	}
}
