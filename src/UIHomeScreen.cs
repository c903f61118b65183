/*
 * Panel-only UI state: UIPanelState shows homeScreenPanel while current and hides it otherwise.
 */
using UnityEngine;

public class UIHomeScreen : UIPanelState
{
	public GameObject homeScreenPanel;

	protected override GameObject Panel { get { return homeScreenPanel; } }

	public override string GetName()
	{
		return "HomeScreen";
	}
}
