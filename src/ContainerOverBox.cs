/*
 * Marks this grid as the drop target while the pointer is over it, and shows the highlight box
 * during any drag the canvas manager starts, hiding it again when the drag ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class ContainerOverBox : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Image overBox;
        public InventoryCanvasManager canvasManager;
        public Transform itemsGrid;

        /// <summary>
        /// These subscriptions are paired with the removals in OnDisable, so a disabled box stops
        /// reacting to drags.
        /// </summary>
        public void OnEnable()
        {
            canvasManager.DragEnded.AddListener(InActive);
            canvasManager.DragStarted.AddListener(Active);
        }
        public void OnDisable()
        {
            canvasManager.DragEnded.RemoveListener(InActive);
            canvasManager.DragStarted.RemoveListener(Active);

        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            canvasManager.LastGridOver = itemsGrid;

        }

        public void OnPointerExit(PointerEventData eventData)
        {
            canvasManager.LastGridOver = null;

        }

        void InActive()
        {
            overBox.enabled = false;

        }

        public void Active()
        {
            overBox.enabled = true;

        }
    }
