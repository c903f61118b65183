using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The "Yes" of the overwrite prompt: UIManager.SetOverrideScreen sets the level and actions after
// the prompt opens, so they are read on click.
public class OverwriteButton : MonoBehaviour
{
	[HideInInspector] public List<ElementAction> onClickActions;
	[HideInInspector] public int levelIndex;

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(Overwrite);
	}

	void Overwrite()
	{
		StoredGameDataManager.instance.StartLevel(levelIndex);
		foreach (ElementAction action in onClickActions)
			action.StartAction(gameObject);
	}
}
