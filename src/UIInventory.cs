/*
 * The inventory screen pauses the game for as long as it is current and unpauses it when another
 * screen replaces it.
 */
using UnityEngine;

public class UIInventory : UIPanelState
{
	public GameObject inventoryPanel;

	protected override GameObject Panel { get { return inventoryPanel; } }

	public override string GetName()
	{
		return "Inventory";
	}

	public override void Start()
	{
		base.Start();
		GameManager.SetGamePause(true);
	}

	public override void Finish()
	{
		base.Finish();
		GameManager.SetGamePause(false);
	}
}
