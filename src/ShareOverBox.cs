/*
 * Marks one drop zone of the share prompt and tells ShareChoiceManager which zone the pointer is
 * over. Awake checks its activation conditions once. An inactive box is greyed out and never
 * subscribes to the drag events, while an active box shows its image during drags. Entering
 * enlarges the icon and switches to the glowing text, and exiting restores them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShareOverBox : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler 
{
	public ShareChoiceManager shareChoiceManager;
	public RectTransform iconToBeResized;
	public Condition [] activationConditions;
	public Color deactivatedColor;
	private float originalSize;
	public float resizeFactor = 2;
	public TMPro.TextMeshProUGUI normalText;
	public TMPro.TextMeshProUGUI glowText;
	public Image glowImage;
	Image image;
	bool active;

	void Awake()
	{
		active = true;
		foreach(Condition c in activationConditions)
		{
			// All conditions must pass, and an empty array leaves the box active.
			active = active && c.CheckCondition();
		}
		if(iconToBeResized != null)
		{
			iconToBeResized.GetComponent<Image>().color = active ? Color.white : deactivatedColor ;
			normalText.color = active ? Color.white : deactivatedColor ;
		}
		if(active)
		{
			shareChoiceManager.DragBegin += ActivateImage;
			shareChoiceManager.DragEnd += DeactivateImage;
			image = GetComponent<Image>();
		}
		// The component starts disabled and is enabled again only by ActivateImage while a drag is
		// in progress.
		this.enabled = false;
	}

	void OnDestroy()
	{
		// Removing handlers that an inactive box never added has no effect.
		shareChoiceManager.DragBegin -= ActivateImage;
		shareChoiceManager.DragEnd -= DeactivateImage;
	}

	public void ActivateImage()
	{
		image.enabled = true;
		this.enabled = true;
	}

	public void DeactivateImage()
	{
		image.enabled = false;
		this.enabled = false;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		shareChoiceManager.lastOverbox = this;
		if(iconToBeResized != null)
		{
			iconToBeResized.transform.localScale *= resizeFactor;
			glowImage.transform.localScale*=resizeFactor;
			normalText.enabled = false;
			glowText.enabled = true;
			glowImage.enabled = true;
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		shareChoiceManager.lastOverbox = null;
		if(iconToBeResized != null)
		{
			// Scale is reset to one rather than divided by resizeFactor, so the icon is expected
			// to start at unit scale.
			iconToBeResized.transform.localScale = Vector3.one;
			glowImage.transform.localScale = Vector3.one;
			normalText.enabled = true;
			glowText.enabled = false;
			glowImage.enabled = false;
		}
	}
}
