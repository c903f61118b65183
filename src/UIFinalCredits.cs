using UnityEngine;

public class UIFinalCredits : UIPanelState
{
	public GameObject creditsScreen;
	public RectTransform creditsContent;

	Vector2 topPosition;

	protected override GameObject Panel { get { return creditsScreen; } }

	public override string GetName()
	{
		return "FinalCredits";
	}

	public override void Initialize()
	{
		base.Initialize();
		if (creditsContent)
			topPosition = creditsContent.anchoredPosition;
	}

	// The credits always start from the top; scrolling is left to the screen's ScrollRect.
	public override void Start()
	{
		creditsContent.anchoredPosition = topPosition;
		base.Start();
	}
}
