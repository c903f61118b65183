using System;
using System.Collections.Generic;
using System.Linq;

// A bag of item references; several copies of one asset mean a count (a firearm's copies are its ammo).
[Serializable]
public class Inventory
{
	public List<Item> items = new List<Item>();

	public event Action<string> WeaponRemoved;
	public event Action Changed;

	public Inventory()
	{
	}

	public Inventory(Inventory other)
	{
		items = new List<Item>(other.items);
	}

	public int Count(Item item)
	{
		return items.Count(x => x == item);
	}

	public void Add(Item item)
	{
		items.Add(item);
		Changed?.Invoke();
	}

	public void Add(List<Item> newItems)
	{
		items.AddRange(newItems);
		Changed?.Invoke();
	}

	public void Remove(Item item)
	{
		if (!items.Remove(item))
			return;
		if (item is Weapon)
			WeaponRemoved?.Invoke(item.name);
		Changed?.Invoke();
	}

	public void Clear()
	{
		items.Clear();
		Changed?.Invoke();
	}

	public List<Item> GetUniqueItems<T>() where T : Item
	{
		return items.Where(x => x is T).Distinct().ToList();
	}

	// Every copy; given a character, the weapons it has equipped come first.
	public List<Item> GetWeaponsOfType<T>(Character character = null) where T : Weapon
	{
		List<Item> weapons = items.FindAll(x => x is T);
		if (character != null)
			weapons = weapons.OrderBy(x => x == character.equippedFirearm || x == character.equippedKnife ? 0 : 1).ToList();
		return weapons;
	}

	public List<Item> GetWeapons()
	{
		return items.FindAll(x => x is Weapon);
	}
}
