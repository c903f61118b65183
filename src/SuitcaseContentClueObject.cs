/*
 * A suitcase piece being examined alone. It rotates like any ClueObject, and a short tap with
 * under 0.3 cm of travel hands control back to the suitcase, which flies every piece to its
 * selection pose.
 */
using UnityEngine;

public class SuitcaseContentClueObject : ClueObject
{
    public SuitcaseClueObject suitcaseClueObject;
    Vector3 startPosition;
    float minimumScrollInCentimeters = 0.3f;

    public override void OnStart()
    {
        clueCamera = ClueVisualizerCamera.clueVisualizerCamera.GetComponent<Camera>();
    }

    public override void OnUpdate()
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
                //If no scrolling, call refreshing
                suitcaseClueObject.ContentsSelectionAnimation();
                suitcaseClueObject.enabled = true;
                // Disabling stops later updates of this piece; base.OnUpdate below still runs for
                // this frame.
                enabled = false;
            }
        }
        base.OnUpdate();
    }

    private float PointerDeltaPositionToCentimeters()
    {
        return Vector3.Distance(Input.mousePosition, startPosition) * 2.54f / Screen.dpi;
    }
}
