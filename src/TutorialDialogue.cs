/*
 * Animates a tutorial speech bubble over a row of option buttons. Init points its triangle at the
 * left or right option, shrinks the options rect, then fades the bubble in. DeInit fades it out
 * and grows the rect back. SetData fills the text and colours from a MessageData. Awake records
 * the starting sizes and hides the object, and every disable resets the height and alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using TMPro;
public class TutorialDialogue : MonoBehaviour
{
    #region References
    public RectTransform optionsRect;
    public RectTransform triangleRect;
    public CanvasGroup canvasTutorial;
    public TextMeshProUGUI textMeshPro;
    #endregion

    #region Serializable
    public float moveTime;
    public float fadeTime;
    public float spacingY;
    #endregion

    #region Innerest
    RectTransform rect;

    Image background;

    float rectDeltaY;
    float optionsHeightStart;
    float centerX;
    #endregion
    private void Awake()
    {
        rect = GetComponent<RectTransform>();
        rectDeltaY = rect.sizeDelta.y;
        optionsHeightStart = optionsRect.sizeDelta.y;
        canvasTutorial.alpha = 0;

        background = GetComponentInChildren<Image>();

        // Hiding here triggers OnDisable, so the canvas starts reset.
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        ResetCanvas();
    }
    [ButtonAttribute]
    public void Init(bool isRight)
    {
        int optionNumber = isRight ? 1 : 0;
        GridLayoutGroup gridLayout = optionsRect.GetComponent<GridLayoutGroup>();
        // Centre of the chosen grid cell: with cellSize.x 200 and spacing.x 20, the left option
        // gives 100 and the right 100 + 220 = 320.
        centerX = gridLayout.cellSize.x * 0.5f + optionNumber *( gridLayout.cellSize.x + gridLayout.spacing.x); // Center of the clicked button.
        triangleRect.anchoredPosition = new Vector2(centerX, triangleRect.anchoredPosition.y);
        // The object must be active for the coroutine to start.
        StartCoroutine(ActivationSequence());
    }

    [ButtonAttribute]
    public void DeInit()
    {
        StartCoroutine(DeactivationSequence());
    }

    public void ResetCanvas()
    {
        optionsRect.sizeDelta = new Vector2(optionsRect.sizeDelta.x, optionsHeightStart);
        canvasTutorial.alpha = 0;
    }

    public void SetData(MessageData data)
    {
        string messageText = data.messageFragment.text.Get(DialogueSettings.Instance.language);
        // Empty text in the current language falls back to the default language.
        if (messageText == string.Empty)
        {
            messageText = data.messageFragment.text.Get(DialogueSettings.Instance.defaultLanguage);
        }
        textMeshPro.text = messageText;
        background.color = data.mainColor;
        triangleRect.GetComponent<Image>().color = data.mainColor;
        textMeshPro.alignment = TextAlignmentOptions.Center;
    }

    IEnumerator ActivationSequence()
    {
        yield return MoveRect(-rectDeltaY);
        yield return FadeCanvas(1);
    }

    IEnumerator DeactivationSequence()
    {
        yield return FadeCanvas(0);
        yield return MoveRect(+rectDeltaY);
        
    }

    IEnumerator MoveRect(float deltaY)
    {
        float time = 0;
        float heightStart = optionsRect.sizeDelta.y;
        float widthStart = optionsRect.sizeDelta.x;
        // Adds the triangle height and spacing in the direction of the move. From height 500 with
        // rectDeltaY 100, triangle 20 and spacing 10, activation ends at 370 and deactivation
        // returns to 500.
        float heightEnd = heightStart + deltaY + Mathf.Sign(deltaY) *(triangleRect.sizeDelta.y + spacingY);
        while (time < moveTime) 
        {
            time += Time.unscaledDeltaTime;
            // Lerp clamps time / moveTime to 1, so the last frame lands exactly on heightEnd.
            // Unscaled time keeps the animation running whatever Time.timeScale is; with moveTime
            // 0 the height does not change.
            optionsRect.sizeDelta = new Vector2(widthStart, Mathf.Lerp(heightStart, heightEnd, time / moveTime));
            yield return null; 
        }
    }
    IEnumerator FadeCanvas(float alphaEnd)
    {
        float time = 0;
        float alphaStart = canvasTutorial.alpha;
        while (time < fadeTime)
        {
            time += Time.unscaledDeltaTime;
            canvasTutorial.alpha = Mathf.Lerp(alphaStart, alphaEnd, time / fadeTime);
            yield return null;
        }
    }
}
