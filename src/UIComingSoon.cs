/*
 * Panel-only UI state: the inherited UIPanelState steps show comingSoonScreen while current and
 * hide it otherwise.
 */
using UnityEngine;

public class UIComingSoon : UIPanelState
{
	public GameObject comingSoonScreen;

	protected override GameObject Panel { get { return comingSoonScreen; } }

	public override string GetName()
	{
		return "ComingSoon";
	}
}
