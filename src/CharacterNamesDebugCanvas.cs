/*
 * Shows a floating debug label over characters. Characters already registered get a label in
 * Start, and later ones get one through the static CharacterAdded event. Each label is destroyed
 * when its character dies or hides. Every frame the labels are moved to screen positions and
 * filled with a name, debugStatus and any held weapon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class CharacterNamesDebugCanvas : MonoBehaviour
{
	public GameObject textPrefab;
	List<CharacterDebugText> debugTexts;

	void Start ()
	{
        debugTexts = new List<CharacterDebugText>();
		for(int i = 0; i < Character.allCharacters.Count; i++)
		{
            AddText(Character.allCharacters[i]);
		}
        Character.CharacterAdded += AddText;
	}

	// The event is static: a destroyed canvas must not go on adding labels.
	void OnDestroy ()
	{
		Character.CharacterAdded -= AddText;
	}
	
	void Update ()
	{
		for(int i = 0; i < debugTexts.Count; i++)
		{
            if (debugTexts[i].text != null)
            {
                if (debugTexts[i].character != null)
                {
                    Text text = debugTexts[i].text.GetComponentInChildren<Text>();
                    // The label at index i is filled from Character.allCharacters[i], so both
                    // lists are read by the same index.
                    text.text = Character.allCharacters[i].gameObject.name + "\n" + Character.allCharacters[i].debugStatus;
                    if (Character.allCharacters[i].HeldWeapon != null)
                        text.text += "\n" + Character.allCharacters[i].HeldWeapon.name;
                    // Places the label at the character's screen-pixel position as seen by
                    // UIManager.mainCamera.
                    debugTexts[i].text.transform.position = UIManager.mainCamera.WorldToScreenPoint(Character.allCharacters[i].transform.position);
                }
            }
		}
    }

    private void RemoveTextSubscriptions(CharacterDebugText debugText)
    {
        System.Action handler = null;
        // The lambda captures its own variable so that, whichever of Died or Hidden fires first,
        // it can detach itself from both events.
        handler = () => { RemoveText(debugText, handler); };
        debugText.character.Died += handler;
        debugText.character.Hidden += handler;
    }

    private void RemoveText(CharacterDebugText debugText, System.Action handler)
    {
        Destroy(debugText.text);
        // Remove finds the entry by comparing field values, since CharacterDebugText is a struct.
        debugTexts.Remove(debugText);
        debugText.character.Died -= handler;
        debugText.character.Hidden -= handler;
    }

    private void AddText(Character character)
    {
        CharacterDebugText debugText;
        debugText.text = Instantiate(textPrefab);
        debugText.character = character;
        debugText.text.name = character.gameObject.name + " Text";
        // Parenting under this canvas makes the label part of its UI.
        debugText.text.transform.SetParent(transform);
        debugTexts.Add(debugText);

        RemoveTextSubscriptions(debugText);
    }

    private struct CharacterDebugText
    {
        public GameObject text;
        public Character character;
    }
}
