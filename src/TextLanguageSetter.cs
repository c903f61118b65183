/*
 * Fills this TextMeshPro text from a dialogue fragment in the current language, on every enable
 * and whenever OptionLanguage reports a language change.
 */
using UnityEngine;
using TMPro;
public class TextLanguageSetter : MonoBehaviour
{
    public DialogueFragment dialogueFragment;

    TextMeshProUGUI textMesh;
    OptionLanguage optionLanguage;

    private void Awake()
    {
        textMesh = GetComponent<TextMeshProUGUI>();
        // Only an OptionLanguage present at Awake gets subscribed to.
        optionLanguage = FindObjectOfType<OptionLanguage>();
        if (optionLanguage != null)
        {
            optionLanguage.LanguageUpdated += SetLanguage;
        }
        
    }

    private void OnEnable()
    {
        SetLanguage();
    }

    private void SetLanguage()
    {
        if (dialogueFragment != null)
        {
            // Falls back to the default language when the current one has no text; if both are
            // empty, the text is left unchanged.
            if (dialogueFragment.text.Get(DialogueSettings.Instance.language) != string.Empty)
            {
                textMesh.text = dialogueFragment.text.Get(DialogueSettings.Instance.language);
            }
            else if (dialogueFragment.text.Get(DialogueSettings.Instance.defaultLanguage) != string.Empty)
            {
                textMesh.text = dialogueFragment.text.Get(DialogueSettings.Instance.defaultLanguage);
            }
        }
        else
        {
            Debug.Log("TRANSLATE: missing dialog fragment in: " + gameObject.name);
        }
    }
}
