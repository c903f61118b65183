/*
 * Holds one serialized TextAnchor value and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using XNode;

public class AnchorManagerHandler : MonoBehaviour
{
    public TextAnchor parentPosition;
}
