/*
 * Holds an item name, count and table position, and converts between it and the game's Item and
 * ItemSlot types by looking names up in AllItemsList.Instance.items.
 */
using UnityEngine;

public class ARItem
{
    public string itemName;
    public int count;
    public Vector3 positionOnTable;

    public ARItem(){

    }

    public ARItem(ARItem arItem)
    {
        if(arItem!=null)
        {
            itemName=arItem.itemName;
            count=arItem.count;
            positionOnTable=arItem.positionOnTable;
        }
    }

    public static explicit operator Item(ARItem arItem)
    {
        return AllItemsList.Instance.items.Find(item => item.name == arItem.itemName);
    }

    public static explicit operator Item[](ARItem arItem)
    {
        // A null item or the literal name "null" yields null. Otherwise a count of 3 gives three
        // references to the one Item found by name.
        if(arItem == null || arItem.itemName=="null")
            return  null;
        
        Item[] items=new Item[arItem.count];
        Item targetItem=AllItemsList.Instance.items.Find(itm => itm.name==arItem.itemName);

        for (int i = 0; i < items.Length; i++)
        {
            items[i]=targetItem;
        }

        return items;
    }

    public static explicit operator ARItem(Item[] items)
    {
        // Takes the first element's name and the array length as the count; positionOnTable stays
        // zero.
        if (items.Length < 1)
            return null;

        return new ARItem(){itemName=items[0].name, count=items.Length};
    }

    public static explicit operator ARItem(ItemSlot itemSlot)
    {
        if (itemSlot == null)
            return null;

        return new ARItem(){itemName=itemSlot.item.name, count=itemSlot.count};
    }
}
