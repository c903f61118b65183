/*
 * Panel-only UI state: UIPanelState hides arHideRetrieveScreenPanel at Initialize, shows it at
 * Start and hides it at Finish.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIARHideRetrieve : UIPanelState
{
	public GameObject arHideRetrieveScreenPanel;
	public Text arHidingText;

	protected override GameObject Panel { get { return arHideRetrieveScreenPanel; } }

	public override string GetName()
	{
		return "HideRetrieveItemScreen";
	}
}
