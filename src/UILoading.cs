using UnityEngine;
using UnityEngine.UI;

// While Loading is current UIManager accepts only stateAfterLoading, so this state never leaves by itself:
// SceneLoader fills the bar and ends the load through UIManager.LevelLoaded.
public class UILoading : UIPanelState
{
	public GameObject loadingPanel;
	public Image filler;

	protected override GameObject Panel { get { return loadingPanel; } }

	public override string GetName()
	{
		return "Loading";
	}

	public override void Start()
	{
		filler.fillAmount = 0f;
		base.Start();
	}
}
