/*
 * An entry of a selection screen (a level, or a playable character when character is not
 * Everyone). Init makes its button clickable once levelIndex is unlocked; a click selects the
 * character, or for a level other than the one in progress asks first on the overwrite screen
 * (whose button starts that level), then runs the actions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActivableObject : MonoBehaviour
{
	public int levelIndex = 1;
	public SelectableCharacter character = SelectableCharacter.Everyone;
	public List<ElementAction> actions = new List<ElementAction>();

	public void Init()
	{
		Button button = GetComponentInChildren<Button>(true);
		button.interactable = StoredGameDataManager.instance.storedGameData.unlockedLevels >= levelIndex;
		// Init runs on every enable of the screen, so the listener is never added twice.
		button.onClick.RemoveListener(Activate);
		button.onClick.AddListener(Activate);
	}

	public void Deinit()
	{
		GetComponentInChildren<Button>(true).onClick.RemoveListener(Activate);
	}

	void Activate()
	{
		if (character != SelectableCharacter.Everyone)
			StoredGameDataManager.instance.SelectCharacter(character);
		else if (levelIndex != StoredGameDataManager.instance.GetCurrentLevelIndex())
		{
			UIManager.instance.SetOverrideScreen(levelIndex, actions);
			return;
		}

		foreach (ElementAction action in actions)
			action.StartAction(gameObject);
	}
}
