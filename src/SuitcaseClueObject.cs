/*
 * Drives the examined suitcase through the Close, Open and ContentVisualization states. While
 * closed, the suitcase rotates like any ClueObject, and tapping a lock sets that lock's animator
 * flag. ContentsSelectionAnimation flies each piece to its selection pose, and
 * SuitcaseOpenFinished then marks the suitcase Open and lets pieces be picked through
 * ClueSelectable. A short tap while open sends the pieces to their recorded start poses, closes
 * the lid and flies the suitcase to the camera's start pose; SuitcaseCloseFinished then restores
 * its open target. In ContentVisualization, OnUpdate does nothing.
 */
using UnityEngine;

public class SuitcaseClueObject : ClueObject
{
    public Transform lock1;
    public Transform lock2;
    public ClueSelectable[] selectableClues;

    public SuitcaseClueState currentState;
    /// <summary>
    /// One entry per selectableClues element, matched by index.
    /// </summary>
    SelectableContent[] selectableContents;
    Animator animator;
    float minimumScrollInCentimeters = 0.3f;
    Vector3 startPosition;
    AnimateTransform animateTransform;
    /// <summary>
    /// The open-pose target, saved because closing temporarily replaces
    /// animateTransform.finalTransform.
    /// </summary>
    Transform finalOpenTransform;
    Quaternion startRotation;
    // Start is called before the first frame update
    public override void OnStart()
    {
        currentState = SuitcaseClueState.Close;
        base.OnStart();
        animator = GetComponent<Animator>();

        selectableContents = new SelectableContent[selectableClues.Length];

        for (int i = 0; i < selectableClues.Length; i++)
        {
            // An empty GameObject under the same parent snapshots each piece's local pose as the
            // target for closing; an array element is a variable, so these struct field writes
            // land in the array.
            selectableContents[i].startLocalTransform = new GameObject(selectableClues[i].name + " start transform").transform;
            selectableContents[i].startLocalTransform.SetParent(selectableClues[i].transform.parent);
            selectableContents[i].startLocalTransform.localPosition = selectableClues[i].transform.localPosition;
            selectableContents[i].startLocalTransform.localRotation = selectableClues[i].transform.localRotation;
            selectableContents[i].startLocalTransform.localScale = selectableClues[i].transform.localScale;
            // The piece's configured animation target serves as its pose in the selection view.
            selectableContents[i].selectionStateTransform = selectableClues[i].GetComponent<AnimateTransform>().finalTransform;
        }
        animateTransform = GetComponent<AnimateTransform>();
        finalOpenTransform = animateTransform.finalTransform;

        startRotation = transform.rotation;
    }
    // Update is called once per frame
    public override void OnUpdate()
    {
        if (currentState == SuitcaseClueState.Close)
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
                        // A lock that is already open ignores further taps.
                        if (!animator.GetBool("Lock1Open") && hit.transform == lock1)
                        {
                            animator.SetBool("Lock1Open", true);
                        }
                        else if (!animator.GetBool("Lock2Open") && hit.transform == lock2)
                        {
                            animator.SetBool("Lock2Open", true);
                        }
                    }
                }
            }
            base.OnUpdate();
        }
        else if (currentState == SuitcaseClueState.Open)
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
                    for (int i = 0; i < selectableClues.Length; i++)
                    {
                        selectableClues[i].GetComponent<AnimateTransform>().finalTransform = selectableContents[i].startLocalTransform;
                        selectableClues[i].GetComponent<AnimateTransform>().StartAnimation(null, 1, true);
                        selectableClues[i].enabled = false;
                    }
                    // Blocks piece selection until the suitcase opens again.
                    ClueSelectable.input = false;
                    currentState = SuitcaseClueState.Close;
                    animator.SetTrigger("Close");
                    animator.SetBool("Lock1Open", false);
                    animator.SetBool("Lock2Open", false);

                    animateTransform.finalTransform = ClueVisualizerCamera.clueVisualizerCamera.startObjectPosition;
                    // This rotation is written onto the camera's shared startObjectPosition
                    // transform.
                    animateTransform.finalTransform.rotation = startRotation;

                    animateTransform.StartAnimation(SuitcaseCloseFinished);
                }
            }
        }
    }

    public void ContentsSelectionAnimation()
    {
        for (int i = 0; i < selectableClues.Length; i++)
        {
            selectableClues[i].GetComponent<AnimateTransform>().finalTransform = selectableContents[i].selectionStateTransform;
            // Each piece passes SuitcaseOpenFinished as its callback, so that callback may run
            // once per piece; the multiplier is the ratio of start scale to current scale on X,
            // e.g. 1 / 2 = 0.5.
            selectableClues[i].GetComponent<AnimateTransform>().StartAnimation(SuitcaseOpenFinished, selectableContents[i].startLocalTransform.localScale.x / selectableClues[i].transform.localScale.x);
        }
    }

    public void SuitcaseOpenFinished()
    {

        foreach (var item in selectableClues)
        {
            item.enabled = true;
        }

        ClueSelectable.input = true;
        currentState = SuitcaseClueState.Open;
    }

    public void SuitcaseCloseFinished()
    {
        // Puts back the saved open target that closing replaced.
        animateTransform.finalTransform = finalOpenTransform;
    }

    private float PointerDeltaPositionToCentimeters()
    {
        return Vector3.Distance(Input.mousePosition, startPosition) * 2.54f / Screen.dpi;
    }
}
