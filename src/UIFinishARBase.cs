/*
 * Panel-only UI state: UIPanelState shows arFinishScreenPanel while it is current and hides it
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFinishARBase : UIPanelState
{
	public GameObject arFinishScreenPanel;
	public Text arFinishText;

	protected override GameObject Panel { get { return arFinishScreenPanel; } }

	public override string GetName()
	{
		return "FinishARBaseScreen";
	}
}
