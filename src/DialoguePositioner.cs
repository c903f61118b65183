/*
 * Stacks message objects top to bottom inside its first child, the message container. When a new
 * message would fall below this component's own rect height, it scrolls the container up. Start
 * must run before AddMessage, because it caches the container and resets its y to 0.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using XNode;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Node = XNode.Node;

[ExecuteInEditMode]
public class DialoguePositioner : MonoBehaviour
{
    public float verticalSpacing;

    private RectTransform messageContainer;


    private void Start()
    {
        messageContainer = transform.GetChild(0).GetComponent<RectTransform>();
        messageContainer.anchoredPosition = new Vector2(messageContainer.anchoredPosition.x, 0.0f);
    }

    public void AddMessage(GameObject message)
    {
        // Layouts are rebuilt first so that the sizes read below reflect the message's content.
        foreach(var layout in message.GetComponentsInChildren<LayoutGroup>())
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(layout.GetComponent<RectTransform>());
        }

        // The previous message is read before SetParent; after it, the new message would be the
        // last child.
        var lastChild = messageContainer.transform.childCount != 0 ? messageContainer.transform.GetChild(messageContainer.transform.childCount - 1).GetComponent<RectTransform>() : null;

        float lastChildTop = lastChild != null ? lastChild.anchoredPosition.y : 0.0f;
        float lastChildVerticalOffset = lastChild != null ? GetMaxRectHeight(lastChild) : 0.0f;

        message.transform.SetParent(messageContainer.transform);

        var messageRect = message.GetComponent<RectTransform>();
        float newMessageHeight = GetMaxRectHeight(messageRect);

        // Positions are centres, so half heights are used. Previous y -60 and height 40, new
        // height 20 and spacing 10 give y = -10 - 60 - 20 - 10 = -100.
        messageRect.anchoredPosition = new Vector2(-messageContainer.sizeDelta.x, -verticalSpacing + lastChildTop - lastChildVerticalOffset / 2.0f - newMessageHeight / 2.0f);

        // Distance from the container top to the new message's bottom plus spacing, less the
        // amount already scrolled. For y -100, height 20 and container y 0 it is 120, so a
        // 100-high rect scrolls by 20.
        float overflow = -messageRect.anchoredPosition.y + newMessageHeight / 2.0f - messageContainer.anchoredPosition.y + verticalSpacing;


        if (overflow > GetComponent<RectTransform>().sizeDelta.y)
        {
            Vector2 newMessageContainerPosition = messageContainer.anchoredPosition;
            newMessageContainerPosition.y += (overflow - GetComponent<RectTransform>().sizeDelta.y);

            StartCoroutine(MoveMessageContainer(messageContainer.anchoredPosition, newMessageContainerPosition, 0.5f));
        }
    }

    public IEnumerator MoveMessageContainer(Vector2 startPosition, Vector2 targetPosition, float time)
    {
        float passedTime = 0.0f;
        float startTime = Time.realtimeSinceStartup;

        // Real time ignores timeScale. The last step may give a fraction above 1, which
        // Vector2.Lerp clamps, so the container ends at the target.
        while (passedTime < time)
        {
            passedTime = Time.realtimeSinceStartup - startTime;
            
            messageContainer.anchoredPosition = Vector2.Lerp(startPosition, targetPosition, passedTime / time);
            
            yield return new WaitForEndOfFrame();
        }
    }

    private float GetMaxRectHeight(RectTransform rect)
    {
        if (rect == null)
        {
            return 0.0f;
        }

        // The list includes the rect itself, so it is never empty; the result is the tallest
        // sizeDelta.y among the message and its descendants.
        List<RectTransform> rects = new List<RectTransform>(rect.GetComponentsInChildren<RectTransform>());

        rects = rects.OrderByDescending(rt => rt.sizeDelta.y).ToList();

        return rects[0].sizeDelta.y;
    }

    public void RemoveAllChildren()
    {
        for (int i = messageContainer.childCount - 1; i >= 0; i--)
        {
            Destroy(messageContainer.GetChild(i).gameObject);
        }
    }
}
