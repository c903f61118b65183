/*
 * Answer button for one player dialogue fragment. DialogueManager.Next creates it and calls Set; a
 * click or the answer countdown calls Say, which stops the manager's timers and hands the fragment
 * to AnswersDownAnimation.
 */
using ExpressionParser.Functions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogueOption : MonoBehaviour
{
    public Button button;
    public Image buttonImage;
    public TextMeshProUGUI text;

    private DialogueFragment dialogueFragment;

    /// <summary>
    /// Reads the fragment assigned by Set.
    /// </summary>
    public bool IsDefault => dialogueFragment.isDefault;

    private void Awake()
    {
        button.onClick.AddListener(Say);
    }

    public void Say()
    {
        FXManager.Instance.Play(null, "DialogueAnswer", Vector3.zero, 0);
        
        // Picking any answer ends tutorial mode in the parser variables.
        ParserUtility.ParseString(DialogueManager.tutorialVariable + "=false");
        
        if (DialogueManager.Instance.balloonTimer != null)
        {
            DialogueManager.Instance.StopCoroutine(DialogueManager.Instance.balloonTimer);
        }

        if (DialogueManager.Instance.answeringTimer != null)
        {
            DialogueManager.Instance.StopCoroutine(DialogueManager.Instance.answeringTimer);
        }

        DialogueManager.Instance.AnswersDownAnimation(dialogueFragment);
    }
    
    /// <summary>
    /// In tutorial mode only the default option stays clickable; the others get the inactive color
    /// and are locked.
    /// </summary>
    public void Set(DialogueFragment fragment)
    {
        var isTutorial = ParserUtility.ParseString(DialogueManager.tutorialVariable + "==true");
        
        dialogueFragment = fragment;
        text.text = dialogueFragment.text.Get(DialogueSettings.Instance.language);
        buttonImage.color = DialogueSettings.Instance.optionActive;
        if (!dialogueFragment.isDefault && isTutorial)
        {
            buttonImage.color = DialogueSettings.Instance.optionDeactive;
            button.interactable = false;
        }
        text.alignment = TextAlignmentOptions.Center;
    }
}
