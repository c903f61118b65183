/*
 * Panel-only UI state: UIPanelState shows settingsScreenPanel while it is current and hides it
 * otherwise.
 */
using UnityEngine;

public class UISettingsScreen : UIPanelState
{
	public GameObject settingsScreenPanel;

	protected override GameObject Panel { get { return settingsScreenPanel; } }

	public override string GetName()
	{
		return "SettingsScreen";
	}
}
