using UnityEngine;

public class UILevelSelection : UIPanelState
{
	public GameObject levelSelectionScreenPanel;

	protected override GameObject Panel { get { return levelSelectionScreenPanel; } }

	public override string GetName()
	{
		return "LevelSelection";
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
