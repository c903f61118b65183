/*
 * Four UI actions for tutorial and message screens, each doing its work in OnEnter and finishing
 * in the same frame. One shows or hides the sharing-tutorial canvas and fills in its text. One
 * hides the tutorial and message panels. One shows a message panel with optional highlighted
 * objects. One enables or disables the mode button.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using TMPro;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("UI")]
    public class ActivateShareTutorial : FsmStateAction
    {
        public MessageData messageData;

        /// <summary>
        /// Defaults to true. With false the canvas is hidden, but its text is still written.
        /// </summary>
        public bool activate = true;

        public override void OnEnter()
        {
            var canvas = UIManager.instance.tutorialSharingScreen;

            var textMesh = UIManager.instance.tutorialSharingText;

            canvas.SetActive(activate);

            // The text is read in the current language first.
            string text = messageData.messageFragment.text.Get(DialogueSettings.Instance.language);

            if (text == string.Empty)
            {
                // Only an exactly empty string falls back to the default language; a null result
                // does not equal string.Empty.
                text = messageData.messageFragment.text.Get(DialogueSettings.Instance.defaultLanguage);
            }

            textMesh.text = text;

            Finish();
        }
    }


    [ActionCategory("UI")]
    public class HideMessage : FsmStateAction
    {
        public override void OnEnter()
        {
            CharacterInventoryUI characterInventoryUi =
                UIManager.instance.GetComponentInChildren<CharacterInventoryUI>();

            characterInventoryUi.tutorialPanel.DisableMessageCanvas();
            characterInventoryUi.messagePanel.DisableMessageCanvas();

            Finish();
        }
    }

    [ActionCategory("UI")]
    public class ShowMessage : FsmStateAction
    {
        public MessageData messageData;

        public CharacterInventoryUI.TutorialEvent tutorialEvent;

        public override void OnEnter()
        {
            CharacterInventoryUI characterInventoryUi = UIManager.instance.level.GetComponent<PickUpInventoryUI>();

            // The highlighted objects depend on the tutorial event: the avatar for ModeSwitched,
            // the quick inventory button for InventoryClosed, and null for any other event.
            List<GameObject> gameObjects = null;

            if (tutorialEvent == CharacterInventoryUI.TutorialEvent.ModeSwitched)
            {
                gameObjects = new List<GameObject> { UIManager.instance.uiAvatar.gameObject };
            }
            else if (tutorialEvent == CharacterInventoryUI.TutorialEvent.InventoryClosed)
            {
                gameObjects = new List<GameObject> { UIManager.instance.quickInventoryButton };
            }

            characterInventoryUi.ShowMessage(messageData.showPanel,
                messageData.animateButton,
                messageData.shake,
                messageData.shakeIntensity,
                messageData.shakeDuration,
                messageData.messageFragment,
                messageData.titleFragment,
                "DownUp",
                gameObjects,
                tutorialEvent,
                messageData.isTutorial,
                messageData.hideExitButton);

            Finish();
        }
    }

    [ActionCategory("UI")]
    public class ModeButtonSetEnable : FsmStateAction
    {
        public FsmBool enabled;

        public override void Reset()
        {
            enabled = null;
        }

        public override void OnEnter()
        {
            // The button is looked up by tag on every entry. Only the Button component is switched
            // on or off, so the object itself stays visible.
            GameObject.FindGameObjectWithTag("ModeButton").GetComponent<UnityEngine.UI.Button>().enabled = enabled.Value;

            Finish();
        }
    }
}
