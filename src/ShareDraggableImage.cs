/*
 * Makes the share image follow the pointer and tells ShareChoiceManager when a drag begins and
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShareDraggableImage : MonoBehaviour, IBeginDragHandler,IDragHandler, IEndDragHandler
{
	public ShareChoiceManager shareChoiceManager;
	RectTransform myRect;
	Vector3 mouseOffset;

    void OnEnable()
    {
        // The list is indexed from zero while level indices are not, so level 1 shows
        // shareImages[0].
        GetComponent<Image>().sprite = ShareImagesPerLevel.Instance.shareImages[StoredGameDataManager.instance.GetCurrentLevelIndex() - 1];
    }

	// Use this for initialization
	void Start () 
	{
		myRect = GetComponent<RectTransform>();
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		// Keeping the offset between image and pointer stops the image from jumping to centre
		// itself under the pointer.
		mouseOffset = myRect.transform.position - Input.mousePosition;
		shareChoiceManager.OnDragBegin();
	}

	public void OnDrag(PointerEventData eventData)
	{
		myRect.transform.position = Input.mousePosition+mouseOffset;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		shareChoiceManager.OnDragEnd(myRect);
	}
}
