/*
 * A suitcase piece whose screen is a scrollable UI. A touch that starts on the screen collider
 * scrolls the screen instead of rotating the phone. Scrolling to near the end of the content makes
 * the pickup button interactable.
 */
using UnityEngine;
using UnityEngine.UI;
public class PhoneClueObject : SuitcaseContentClueObject
{
    public Canvas canvas;
    public ScrollRect scrollRect;
    public Collider UICollider;
    public float finishScrollTollerance = 10;

    private bool scrolling;

    /// <summary>
    /// The canvas is tied to the examination camera, and its collider is active, only while this
    /// component is enabled.
    /// </summary>
    public void OnDisable()
    {
        canvas.worldCamera = null;
        UICollider.enabled = false;
    }

    public void OnEnable()
    {
        canvas.worldCamera = clueCamera;
        UICollider.enabled = true;
    }

    public override void OnStart()
    {
        clueCamera = ClueVisualizerCamera.clueVisualizerCamera.GetComponent<Camera>();

        canvas.worldCamera = clueCamera;
    }
    public override void OnUpdate()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                Vector2 position = Input.GetTouch(0).position;
                Ray ray = clueCamera.ScreenPointToRay(position);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit, 100, LayerMask.GetMask("ClueVisualization")))
                {
                    // Stays true until the next touch begins, so a whole drag that started on the
                    // screen only scrolls.
                    scrolling = hit.transform == UICollider.transform;
                }
                else
                {
                    scrolling = false;
                }
            }
        }
        if (!scrolling)
        {
            // While scrolling, the inherited rotation and tap-to-return handling are skipped.
            base.OnUpdate();
        }

        // True within finishScrollTollerance of the end: with content 2000 tall, a viewport of 800
        // and a tolerance of 10, y must be at least 1190.
        if (scrollRect.content.anchoredPosition.y >= (scrollRect.content.sizeDelta.y - scrollRect.viewport.sizeDelta.y - finishScrollTollerance))
        {
            ClueVisualizerCamera.clueVisualizerCamera.pickUpButton.interactable = true;

        }
    }
}
