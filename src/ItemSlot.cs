/*
 * One inventory cell that forwards pointer and drag input to its InventoryCanvasManager and
 * repaints itself when that manager equips or selects it. A press makes it the manager's Selected.
 * A drag passes the manager the RectTransform and parent Canvas cached in Start, together with
 * that canvas's plane distance. isEquipped remembers the equip state, so clearing the selection
 * restores the correct counter colors.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class ItemSlot : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	// Item slot background
	public Image backgroundImage;

	// Selected item overlay background
	public Image selectedImage;

	// Color of backgroud when equipped
	public Color equippedBgColor;
	// Color of backgroud when not equipped
	public Color unequippedBgColor;

	/// <summary>
	/// These colors serve both the equipped and the selected states, so an equipped slot keeps them
	/// after it is unselected.
	/// </summary>
	public Color selectedCounterImgColor;
	public Color unselectedCounterImgColor;

	public Color selectedCounterColor;
	public Color unselectedCounterColor;

	public Color clueItemImageColor;

	public Image itemImage;
	public Image counterImage;
	public TextMeshProUGUI itemCount;

	public int count;

	public Item item;

	public InventoryCanvasManager canvasManager;

	public Sprite defaultSprite;

	private bool isEquipped;

	[HideInInspector]
	public Canvas myCanvas;
	private RectTransform myRect;


	public void SetEquippedGraphic()
	{
		// The tint on this object's own Image carries the equipped state, while selection uses the
		// separate selectedImage overlay.
		GetComponent<Image>().color = equippedBgColor;
		if (counterImage != null) counterImage.color = selectedCounterImgColor;
		if (itemCount != null) itemCount.color = selectedCounterColor;

		isEquipped = true;
	}

	public void SetUnequippedGraphic()
	{
		GetComponent<Image>().color = unequippedBgColor;
		if (counterImage != null) counterImage.color = unselectedCounterImgColor;
		if (itemCount != null) itemCount.color = unselectedCounterColor;

		isEquipped = false;
	}

	public void SetSelectedGraphic()
	{
		selectedImage.enabled = true;
		if (counterImage != null) counterImage.color = selectedCounterImgColor;
		if (itemCount != null) itemCount.color = selectedCounterColor;
	}

	public void SetUnselectedGraphic()
	{
		if (selectedImage!= null) selectedImage.enabled = false;
		// For example, an equipped slot that loses selection keeps selectedCounterImgColor, and an
		// unequipped one returns to unselectedCounterImgColor.
		if (counterImage != null) counterImage.color = isEquipped ? selectedCounterImgColor : unselectedCounterImgColor;
		if (itemCount != null) itemCount.color = isEquipped ? selectedCounterColor : unselectedCounterColor;
	}

	void Start()
	{
		myRect = GetComponent<RectTransform>();
		myCanvas = GetComponentInParent<Canvas>();
	}

	public virtual void OnBeginDrag(PointerEventData eventData)
	{
		canvasManager.OnBeginDrag(this);
		Debug.Log("On Begin Drag");
	}

	public virtual void OnDrag(PointerEventData eventData)
	{
		canvasManager.OnDrag(myRect, myCanvas.planeDistance);
	}

	public virtual void OnEndDrag(PointerEventData eventData)
	{
		canvasManager.OnEndDrag(this);
		Debug.Log("On End Drag");
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		canvasManager.Selected = this;
	}
}
