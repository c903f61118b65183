/*
 * Pins a RectTransform's anchors and pivot to a TextAnchor position and, when a parent is given,
 * offsets it by amounts scaled from the parent's size.
 */
using UnityEngine;
using UnityEngine.UI;

public static class AnchorManager
{
    public static void ChangeAnchorsBasedOnParentRect(RectTransform transform, RectTransform parentTransform, TextAnchor anchor)
    {
        // Column is index % 3 and row is index / 3, each halved, with y flipped so row 0 is the
        // top; MiddleRight (5) gives (2 / 2, 1 - 1 / 2) = (1, 0.5).
        var anchorPoints = new Vector2((int)anchor % 3 / 2.0f, 1f - ((int)anchor / 3) / 2.0f);

        transform.anchorMin = anchorPoints;
        transform.anchorMax = anchorPoints;
        transform.pivot = anchorPoints;
        if(parentTransform)
            transform.anchoredPosition = new Vector2(((anchorPoints.x).Remap(0, 1, 1, -1) * parentTransform.sizeDelta.x), (anchorPoints.y).Remap(0, 1, 1, -1) * parentTransform.sizeDelta.y);
    }
}
