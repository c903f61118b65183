/*
 * Turns a share icon into a press-and-release button. Pressing enlarges the icon and shows its
 * glow, and leaving restores it. Releasing while still over it asks ShareChoiceManager to move
 * this icon's RectTransform, passing the share flag. While a drag is in progress, the manager's
 * events keep it disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;


public class ShareIconButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public ShareChoiceManager shareChoiceManager;
    public RectTransform iconToBeResized;
    public float resizeFactor = 2f;
    public bool share = false;
    public Condition[] activationConditions;

    public TextMeshProUGUI normalText;
    public TextMeshProUGUI glowText;
    public Image glowImage;

    private bool isOver = false;
    private void OnEnable()
    {
        bool result = true;

        // All conditions must hold; after the first false, && short-circuits and the rest are not
        // checked.
        foreach (Condition condition in activationConditions)
        {
            result = result && condition.CheckCondition();
        }

        if (result)
        {
            // Activate re-runs OnEnable after every drag: subscribe once.
            shareChoiceManager.DragBegin -= Deactivate;
            shareChoiceManager.DragEnd -= Activate;
            shareChoiceManager.DragBegin += Deactivate;
            shareChoiceManager.DragEnd += Activate;
        }
        else
        {
            // A disabled component gets no pointer events from the EventSystem, so the icon stays
            // inert.
            enabled = false;
        }
    }

    private void OnDestroy()
    {
        shareChoiceManager.DragBegin -= Deactivate;
        shareChoiceManager.DragEnd -= Activate;
    }

    public void Activate()
    {
        enabled = true;
    }

    public void Deactivate()
    {
        enabled = false;
    }

    public void OnPointerDown(PointerEventData pointerEventData)
    {
        if (iconToBeResized != null)
        {
            // Scales multiply: with resizeFactor 2 the icon and glow double in size.
            iconToBeResized.transform.localScale = iconToBeResized.transform.localScale * resizeFactor;
            glowImage.transform.localScale = glowImage.transform.localScale * resizeFactor;
            normalText.enabled = false;
            glowText.enabled = true;
            glowImage.enabled = true;

        }
        isOver = true;
    }

    public void OnPointerUp(PointerEventData pointerEventData)
    {
        // OnPointerExit clears isOver, so releasing after sliding off the icon does nothing.
        if (isOver)
        {
            shareChoiceManager.StartAutomaticMovement(GetComponent<RectTransform>(), share);
        }
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
        if (iconToBeResized != null)
        {
            // Restores to unit scale directly rather than dividing by resizeFactor.
            iconToBeResized.transform.localScale = Vector3.one;
            glowImage.transform.localScale = Vector3.one;
            normalText.enabled = true;
            glowText.enabled = false;
            glowImage.enabled = false;
        }
        isOver = false;
    }
}
