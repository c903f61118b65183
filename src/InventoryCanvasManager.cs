using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public abstract class InventoryCanvasManager : MonoBehaviour
{
	public UnityEvent ItemSelected;
	public UnityEvent ItemEquipped;

	public UnityEvent DragEnded;
	public UnityEvent DragStarted;

	private bool isDragging;
	public bool IsDragging
	{
		get { return isDragging; }

		set
		{
			isDragging = value;
			if (value) DragStarted.Invoke();
			else DragEnded.Invoke();
		}
	}

	private ItemSlot selected;

	private ItemSlot equipped;
	public virtual ItemSlot Selected
	{
		get
		{
			return selected;
		}
		set
		{
			if (selected != value) UnSelected(selected);

			Selection(value);

			ItemSelected.Invoke();
		}
	}

	public ItemSlot Equipped
	{
		get
		{
			return equipped;
		}

		set
		{
			if (value != null)
			{
				if (value.item && !(value.item is Weapon))
				{
					return;
				}

				if (equipped != null && equipped != value) UnEquip(equipped);

				if (equipped != value)
				{
					equipped = value;
					Equip(equipped);
				}
				else
				{
					equipped = null;
				}
				ItemEquipped.Invoke();
			}
			else equipped = null;
		}
	}

	protected Transform startGrid;
	protected Transform lastGridOver;
	public virtual Transform LastGridOver
	{
		get
		{
			return lastGridOver;
		}
		set
		{
			lastGridOver = value;
		}
	}

	public virtual void CleanParameters()
	{
		startGrid = null;
		lastGridOver = null;
		selected = null;
	}

	/// <summary>
	/// Check if grid has item slot specified
	/// </summary>
	/// <param name="grid">The grid to search in</param>
	/// <param name="item">The Item being searched</param>
	/// <returns></returns>
	public ItemSlot CheckForItemSlotWithItem(Transform grid, Item item)
	{
		var itemsOnSlot = grid.GetComponentsInChildren<ItemSlot>();
		foreach (var itemSlot in itemsOnSlot)
		{
			if (itemSlot.GetType() != typeof(DisabledItemSlot) && itemSlot.item == item)
			{
				return itemSlot;
			}
		}
		return null;
	}

	/// <summary>
	/// Additem to grid if itemslot with similar item exist, else update grid
	/// </summary>
	/// <param name="grid">The Grid where additem would be added</param>
	/// <param name="item">The itemslot with item to be moved</param>
	public virtual void AddTo(Transform grid, ItemSlot item)
	{
		var haveItemSlotWithThisItem = CheckForItemSlotWithItem(grid, item.item);

		// if there is an itemslot with the same item
		if (haveItemSlotWithThisItem != null)
		{
			haveItemSlotWithThisItem.count += item.count;

			haveItemSlotWithThisItem.itemCount.text = haveItemSlotWithThisItem.count.ToString();

			Destroy(item.gameObject);
		}
		else
		{
			item.transform.SetParent(grid);

			item.transform.SetAsLastSibling();

			item.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Update itemslot view and count and destroy if 0
	/// </summary>
	/// <param name="itemSlot">The itemslot to be updated</param>
	public void UpdateSlot(ItemSlot itemSlot)
	{
		if (!itemSlot)
		{
			return;
		}

		if (itemSlot is not FistItemSlot && itemSlot is not EmptyItemSlot)
		{
			// destroy if there is no item on itemslot
			if (itemSlot.count <= 0)
			{
				Destroy(itemSlot.gameObject);
				return;
			}

			// update the sprite if different
			if (itemSlot.itemImage.sprite != itemSlot.item.inventorySprite)
			{
				itemSlot.itemImage.sprite = itemSlot.item.inventorySprite;
			}

			// update the count text
			if (itemSlot.itemCount != null)
			{
				itemSlot.itemCount.text = itemSlot.count.ToString();
			}
		}
		else
		{
			if (itemSlot.itemImage.sprite != itemSlot.defaultSprite)
			{
				itemSlot.itemImage.sprite = itemSlot.defaultSprite;
			}
		}
	}

	public void Equip(ItemSlot itemSlot)
	{
		if (!itemSlot || itemSlot is EmptyItemSlot) return;

		if (itemSlot.item) Debug.Log("Equipped: " + itemSlot.item.name);
		else Debug.Log("Equipped: Fist");

		itemSlot.SetEquippedGraphic();
	}

	public void UnEquip(ItemSlot itemSlot)
	{
		if (!itemSlot || itemSlot is EmptyItemSlot) return;

		if (itemSlot.item) Debug.Log("UnEquipped : " + itemSlot.item.name);
		else Debug.Log("UnEquipped: Fist");

		itemSlot.SetUnequippedGraphic();
	}

	public void Selection(ItemSlot itemSlot)
	{
		if (!itemSlot || itemSlot is EmptyItemSlot) return;

		selected = itemSlot;

		if (itemSlot.item != null) Debug.Log("Selected: " + itemSlot.item.name);

		FXManager.Instance.Play(null, "InventorySelectedItem");

		itemSlot.SetSelectedGraphic();
	}

	public void UnSelected(ItemSlot itemSlot)
	{
		if (!itemSlot || itemSlot is EmptyItemSlot) return;

		selected = null;

		if (itemSlot.item != null) Debug.Log("Unselected: " + itemSlot.item.name);

		itemSlot.SetUnselectedGraphic();
	}
	public abstract void OnBeginDrag(ItemSlot item);

	public abstract void OnDrag(RectTransform rect, float planeDistance);


	public abstract void OnEndDrag(ItemSlot item);
}
