/*
 * Lets the player tap one piece inside the opened suitcase to examine it alone. A tap whose
 * raycast hits this object closes the shared input gate, flies the piece to the camera's start
 * pose and sets the suitcase state. When the flight ends, SelectableToActive turns on the piece's
 * own ClueObject rotation and makes it the camera's current clue.
 */
using UnityEngine;

public class ClueSelectable : MonoBehaviour
{
    public Transform suitcase;
    public float selectedMultiplier = 1;
    /// <summary>
    /// Shared by every selectable; SuitcaseClueObject sets it back to true once the pieces settle.
    /// </summary>
    public static bool input = true;
    Camera clueCamera;

    void Start()
    {
        // With the suitcase collider off, the raycast below can't hit the suitcase itself.
        suitcase.GetComponent<Collider>().enabled = false;
        clueCamera = ClueVisualizerCamera.clueVisualizerCamera.GetComponent<Camera>();
    }

    void Update()
    {
        if (input)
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
                        if (hit.transform == transform)
                        {
                            input = false;
                            AnimateTransform aTransform = GetComponent<AnimateTransform>();
                            aTransform.finalTransform = ClueVisualizerCamera.clueVisualizerCamera.startObjectPosition;
                            // This writes into the camera's shared startObjectPosition transform,
                            // keeping the piece's current rotation through the flight.
                            aTransform.finalTransform.rotation = transform.rotation;
                            aTransform.StartAnimation(SelectableToActive, selectedMultiplier);
                            suitcase.GetComponent<SuitcaseClueObject>().currentState = SuitcaseClueState.ContentVisualization;
                        }
                    }
                }
            }
        }
    }

    public void SelectableToActive()
    {
        GetComponent<ClueObject>().enabled = true;
        ClueVisualizerCamera.clueVisualizerCamera.SetClueObject(gameObject);
    }
}
