using UnityEngine;

public class UICharacterSelectionScreen : UIPanelState
{
	public GameObject characterSelectionScreenPanel;

	protected override GameObject Panel { get { return characterSelectionScreenPanel; } }

	public override string GetName()
	{
		return "CharacterSelectionScreen";
	}

	// The panel's SelectionScreenManager inits its entries on enable; leaving the screen releases them.
	public override void Finish()
	{
		var selectionScreen = Panel ? Panel.GetComponentInChildren<SelectionScreenManager>() : null;
		if (selectionScreen)
			selectionScreen.Deinit();
		base.Finish();
	}
}
