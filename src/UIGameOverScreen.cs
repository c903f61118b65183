/*
 * The game-over screen: its panel is handled by UIPanelState, and a restart button is wired at
 * Initialize, unwired at Deinitialize, and shown on entry only when the level can be reloaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameOverScreen : UIPanelState
{
	public GameObject gameOverScreenPanel;
	public GameObject gameOverRestartButton;

	protected override GameObject Panel { get { return gameOverScreenPanel; } }

	public override string GetName()
	{
		return "GameOverScreen";
	}

	public override void Initialize()
	{
		base.Initialize();
		// The Button is searched among inactive children too, because Start may have hidden the
		// restart object on an earlier visit.
		if (gameOverRestartButton)
			gameOverRestartButton.GetComponentInChildren<Button>(true).onClick.AddListener(Restart);
	}

	public override void Deinitialize()
	{
		if (gameOverRestartButton)
			gameOverRestartButton.GetComponentInChildren<Button>(true).onClick.RemoveListener(Restart);
	}

	// A restart reloads the level through the level's SourceSceneAdder; without one the button is hidden.
	public override void Start()
	{
		base.Start();
		gameOverRestartButton.SetActive(Object.FindObjectOfType<SourceSceneAdder>());
	}

	void Restart()
	{
		// Reached only through the button, which Start shows only when a SourceSceneAdder was
		// found.
		Object.FindObjectOfType<SourceSceneAdder>().ResetScenes();
	}
}
