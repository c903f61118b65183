/*
 * Panel-only UI state: UIPanelState shows titleScreenPanel while current and hides it otherwise.
 */
using UnityEngine;

public class UITitleScreen : UIPanelState
{
	public GameObject titleScreenPanel;

	protected override GameObject Panel { get { return titleScreenPanel; } }

	public override string GetName()
	{
		return "TitleScreen";
	}
}
