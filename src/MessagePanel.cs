using TMPro;
using UnityEngine;
using UnityEngine.UI;

// One of the HUD's message panels (tutorial or meeting message), opened and closed with its button.
// CharacterInventoryUI.OnEnable hands it the animators and the item panel.
public class MessagePanel : MonoBehaviour
{
	public Button button;
	public GameObject panel;
	public TextMeshProUGUI messageText;
	public TextMeshProUGUI speakerText;
	public Image speakerIcon;
	public GameObject meetingFrame;

	[HideInInspector] public bool shown;
	[HideInInspector] public Animator animator;
	[HideInInspector] public Animator uiAnimator;
	[HideInInspector] public GameObject itemPanel;

	bool open;

	public void EnableMessageCanvas(string enterAnimation = "DownUp")
	{
		shown = true;
		open = true;
		CharacterInventoryUI.panelEnabled = true;
		if (itemPanel)
			itemPanel.SetActive(false);
		panel.SetActive(true);
		if (uiAnimator)
			uiAnimator.SetTrigger(enterAnimation);
	}

	public void DisableMessageCanvas()
	{
		shown = false;
		if (!open)
			return;
		if (uiAnimator)
			uiAnimator.SetTrigger("Back");
		Closed();
	}

	public void SetMessageButton(bool visible)
	{
		button.gameObject.SetActive(visible);
	}

	public void SetMessageCanvasData(string message, Sprite icon, string speakerName, bool isMeetingMessage)
	{
		messageText.SetText(message);
		speakerText.SetText(speakerName);
		speakerIcon.sprite = icon;
		if (meetingFrame)
			meetingFrame.SetActive(isMeetingMessage);
	}

	// CharacterInventoryUI.ShowMessage closes an open panel by clearing shown and playing "Back";
	// this stands for the end of that animation.
	void Update()
	{
		if (open && !shown)
			Closed();
	}

	// The end of the closing animation: releases the messages CharacterInventoryUI queued meanwhile.
	void Closed()
	{
		open = false;
		panel.SetActive(false);
		CharacterInventoryUI.panelEnabled = false;
		var inventoryUI = GetComponentInParent<CharacterInventoryUI>(true);
		if (inventoryUI)
			inventoryUI.OnPanelAnimationFinish();
	}
}
