/*
 * Skips dialogue text when the pointer is released less than 0.3 cm from where it was pressed, so
 * scroll drags don't count as taps.
 */
using UnityEngine;

public class DialogueManagerTapDetection : MonoBehaviour
{
    Vector3 startPosition;
    float minimumScrollInCentimeters = 0.3f;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            startPosition = Input.mousePosition;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            //Tap detection
            if (PointerDeltaPositionToCentimeters() < minimumScrollInCentimeters)
            {
                DialogueManager.Instance.SkipText();
            }
        }
    }
    private float PointerDeltaPositionToCentimeters()
    {
        // Pixels times 2.54 divided by dots per inch gives centimeters: 30 px at 326 dpi is about
        // 0.23 cm, which counts as a tap.
        return Vector3.Distance(Input.mousePosition, startPosition) * 2.54f / Screen.dpi;
    }
}
