/*
 * Links a UI Button to a dialogue node. Setup stores the manager and the node, and must run before
 * the first click. Each click spawns that node through the manager, then clears every choice in
 * the parent ChoicesLayout.
 */
using UnityEngine;
using UnityEngine.UI;
using XNode;
using Button = UnityEngine.UI.Button;

public class ChoiceButton : MonoBehaviour
{
	[HideInInspector]
	public DialogueUIManager dialogueUIManager;

	[HideInInspector]
	public DialogueNode referenceNode;

	void Start()
	{
		GetComponent<Button>().onClick.AddListener(OnClick);
	}

	public void Setup(DialogueUIManager dialogueUIManager, DialogueNode dialogueNode)
	{
		this.dialogueUIManager = dialogueUIManager;
		this.referenceNode = dialogueNode;
	}

	public void OnClick()
	{
		dialogueUIManager.SpawnNode(referenceNode);
		GetComponentInParent<ChoicesLayout>().RemoveAllChildren();
	}
}
