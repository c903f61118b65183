using UnityEngine;

// UIManager.SetOverrideScreen hands overwriteButton its level and actions after the switch; the button reads them on click.
public class UIOverwriteScreen : UIPanelState
{
	public GameObject overWriteScreenPanel;
	public OverwriteButton overwriteButton;

	protected override GameObject Panel { get { return overWriteScreenPanel; } }

	public override string GetName()
	{
		return "OverwriteScreen";
	}
}
