/*
 * Writes text into a TextMeshPro label one character at a time, waiting a fixed real-time delay
 * after each one. This runs as a coroutine on the given MonoBehaviour, and when the text is
 * complete it invokes that behaviour's CleanTypeFX method by name.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public static class TypewriterFX
{
    /// <summary>
    /// The delay is static and replaced on each Init, so typewriters running at the same time all
    /// use the most recent delay.
    /// </summary>
    private static WaitForSecondsRealtime delay;

    public static Coroutine Init(MonoBehaviour mono, TextMeshProUGUI textMeshPro, string text)
    {
        textMeshPro.text = string.Empty;
        delay = new WaitForSecondsRealtime(DialogueSettings.Instance.timeCharacterDelay);

        return mono.StartCoroutine(TypeCharacters(mono, textMeshPro, text));
    }
    
    private static IEnumerator TypeCharacters(MonoBehaviour mono, TextMeshProUGUI textMeshPro, string text)
    {
        for (int i = 0; i < text.Length; i++)
        {
            textMeshPro.text += text[i];
            yield return delay;
        }
        // Invoke with a zero delay runs the method named CleanTypeFX on mono, so mono must define
        // it.
        mono.Invoke("CleanTypeFX", 0);
    }
}
