/*
 * Drives the dialogue UI through the DialoguePositioner and ChoicesLayout it finds among its
 * children at Start. Text is shown as balloons: the player prefab when the speaker equals
 * playerName, the NPC prefab otherwise. Choices are shown as ChoiceButtons that call back into
 * SpawnNode. isChoosing is true from SpawnChoices until a chosen node is spawned, and responseText
 * keeps that node's text.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DialogueUIManager : MonoBehaviour
{
	/// <summary>
	/// Assigned only by DebugDialogue.
	/// </summary>
	private Node firstNode;
	
	private DialoguePositioner dialoguePositioner;
	private ChoicesLayout choicesLayout;

	[HideInInspector]
	public bool isChoosing;

	[HideInInspector] 
	public string responseText;

	[HideInInspector]
	public string playerName = "Spadino";

	void Start()
	{
		dialoguePositioner = GetComponentInChildren<DialoguePositioner>();
		choicesLayout = GetComponentInChildren<ChoicesLayout>();
	}

	/// <summary>
	/// The node must be a DialogueNode or the cast throws. It is shown as a balloon, and its
	/// nextNode is not followed here.
	/// </summary>
	public void SpawnNode(Node node, int index = -1)
	{
		SpawnBaloon(((DialogueNode)node).contentText, ((DialogueNode)node).characterName);
		responseText = ((DialogueNode)node).contentText;
		isChoosing = false;
	}

	/// <summary>
	/// Waits in real time first, then shows a DialogueNode and schedules its next node after
	/// contentText.Length times timeMultiplierPerCharacter seconds; for example, 40 characters at
	/// 0.05 gives 2 s. A ChoiceNode ends the chain with one button per choice, and a null node ends
	/// it silently.
	/// </summary>
	IEnumerator NextNode(Node node, float waitTime)
	{
		yield return new WaitForSecondsRealtime(waitTime);

		if (node != null)
		{
			if (node is DialogueNode)
			{
				// Spawn a baloon with the given node text
				var baloon = Instantiate(((DialogueNode) node).characterName == playerName
					? DialogueSettings.Instance.playerBaloonPrefab
					: DialogueSettings.Instance.npcBaloonPrefab);

				baloon.GetComponent<UIBalloon>().SetText(((DialogueNode) node).contentText);

				dialoguePositioner.AddMessage(baloon);

				StartCoroutine(NextNode(node.nextNode,
					((DialogueNode) node).contentText.Length * DialogueSettings.Instance.timeMultiplierPerCharacter));
			}
			else if (node is ChoiceNode)
			{
				// Each element is cast to DialogueNode. That node is handed to its button, and
				// SpawnNode shows it when the button is clicked.
				foreach (DialogueNode dialogueNode in ((ChoiceNode) node).choices)
				{
					var button = Instantiate(DialogueSettings.Instance.choiceButtonPrefab);
					button.GetComponentInChildren<UnityEngine.UI.Text>().text = dialogueNode.contentText;
					button.transform.SetParent(choicesLayout.gameObject.transform);
					button.GetComponent<ChoiceButton>().Setup(this, dialogueNode);
				}

				// Reposition runs once all buttons are parented, because row packing needs every
				// width.
				choicesLayout.Reposition();
			}
		}
	}

	public void SpawnBaloon(string text, string characterName)
	{
		var baloon = Instantiate(characterName == playerName
			? DialogueSettings.Instance.playerBaloonPrefab
			: DialogueSettings.Instance.npcBaloonPrefab);

		baloon.GetComponent<UIBalloon>().SetText(text);

		dialoguePositioner.AddMessage(baloon);

		// Text wrapping runs after AddMessage, on a balloon that is already parented and placed. A
		// balloon with no TextAdjuster among its children would throw here.
		baloon.GetComponentInChildren<TextAdjuster>().Rebuild();
	}

	public void SpawnChoices(string[] text)
	{
		isChoosing = true;
		
		foreach (string t in text)
        {
			var button = Instantiate(DialogueSettings.Instance.choiceButtonPrefab);
			
			button.GetComponentInChildren<UnityEngine.UI.Text>().text = t;
			
			button.transform.SetParent(choicesLayout.gameObject.transform);
			
			// Each choice becomes a new node spoken by playerName, so clicking it produces a
			// player balloon.
			DialogueNode dialogueNode = new DialogueNode { contentText = t, characterName = playerName};
			
			button.GetComponent<ChoiceButton>().Setup(this, dialogueNode);

			// Long texts are split into about two lines; 71 characters gives a limit of 1 + 35 =
			// 36 per line.
			if(t.Length > 60)
            {
				button.GetComponentInChildren<TextAdjuster>().maxCharacterCountPerLine = 1 + t.Length / 2;
				
				button.GetComponentInChildren<TextAdjuster>().Rebuild();
            }
		}

		choicesLayout.Reposition();
	}

	public void Clean()
	{
		dialoguePositioner.RemoveAllChildren();
		choicesLayout.RemoveAllChildren();
	}
	
	private void DebugDialogue()
	{
		// Builds a sample chain: two spoken nodes, then a ChoiceNode with three options, each
		// followed by its own reply node.
		firstNode = new DialogueNode();
		((DialogueNode)firstNode).iconName = "aureliano.png";
		((DialogueNode)firstNode).characterName = "Aureliano";
		((DialogueNode)firstNode).contentText = "Io sono Aureliano";

		firstNode.nextNode = new DialogueNode();
		Node currentNode = firstNode.nextNode;
		((DialogueNode)currentNode).iconName = "lele.png";
		((DialogueNode)currentNode).characterName = "Lele";
		((DialogueNode)currentNode).contentText = "Io sono Lele";

		currentNode.nextNode = new ChoiceNode();
		currentNode = currentNode.nextNode;
		List<DialogueNode> choices = new List<DialogueNode>
 { new DialogueNode(), new DialogueNode(), new DialogueNode() };
		foreach (DialogueNode dialogueNode in choices)
		{
			dialogueNode.iconName = "spadino.png";
			dialogueNode.characterName = "Spadino";
		}
		choices[0].contentText = "Io sono Spadino";
		choices[1].contentText = "Lorem ipsum";
		choices[2].contentText = "Frase lunga di prova per la gestione dei bottoni delle scelte multiple";

		choices[0].nextNode = new DialogueNode();
		choices[1].nextNode = new DialogueNode();
		choices[2].nextNode = new DialogueNode();

		(choices[0].nextNode as DialogueNode).contentText = "Okay, Spadino";
		(choices[0].nextNode as DialogueNode).characterName = "Aureliano";

		(choices[1].nextNode as DialogueNode).contentText = "Dolor sit amet";
		(choices[1].nextNode as DialogueNode).characterName = "Aureliano";

		(choices[2].nextNode as DialogueNode).contentText = "Wow, davvero una frase bella lunga.";
		(choices[2].nextNode as DialogueNode).characterName = "Aureliano";

		(currentNode as ChoiceNode).choices = choices;
	}
}
