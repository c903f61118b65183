/*
 * Rotates an examined clue model when the mouse or touch is dragged, and slowly spins it when no
 * drag is happening. Start and Update only forward to the virtual OnStart and OnUpdate, which
 * subclasses override. ClueVisualizerCamera.Activate overwrites the hidden tuning fields from its
 * settings asset.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClueObject : MonoBehaviour
{
    [HideInInspector] public Item clueItem;
    [HideInInspector] public Camera clueCamera;

    [Range(0, 100)] public float defaultSizePercentage = 80;
    [HideInInspector] public float continuousRotationSpeed = 0.1f;
    [HideInInspector] public float handRotationMultiplier = 0.5f;
    [HideInInspector] public float maxRotationSpeed = 5;
    [HideInInspector] public float inertia = 0.1f;
    [HideInInspector] public float ignoredMovement = 0.5f;

    private bool pressed;
    private Vector3 startScale;
    private Vector3 delta;
    private int rotationDir = 1;
    private Vector3 currentVelocity = Vector3.zero;
    private Vector3 difference = Vector3.zero;

    /// <summary>
    /// Reset at the end of every OnUpdate, so each drag delta covers a single frame.
    /// </summary>
    public Vector3 previousMousePosition;
    // Start is called before the first frame update
    void Start()
    {
        OnStart();
    }

    // Update is called once per frame
    void Update()
    {
        OnUpdate();
    }

    public virtual void OnStart()
    {
        clueCamera = ClueVisualizerCamera.clueVisualizerCamera.GetComponent<Camera>();
    }

    public virtual void OnUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            previousMousePosition = Input.mousePosition;
        }
        //Check for lateral rotation
        if (Input.GetMouseButton(0))
        {
            // Pointer movement since the last frame; it is zero on the press frame because the
            // position was just reset.
            difference = (Input.mousePosition - previousMousePosition);
            if (difference.x > 0)
            {
                // Dragging right sets the spin direction to -1 and dragging left sets it to 1; the
                // last direction is kept for autospin after release.
                rotationDir = -1;
            }
            else if (difference.x < 0)
            {
                rotationDir = 1;
            }
            pressed = true;
        }
        else
        {
            pressed = false;
        }
        previousMousePosition = Input.mousePosition;

        if (!pressed)
        {
            // On the first released frame any leftover velocity is only zeroed; autospin starts on
            // the frame after.
            if (currentVelocity == Vector3.zero)
            {
                Autorotate();
            }
            else
            {
                currentVelocity = Vector3.zero;
            }
        }
        else
        {
            // Jitter at or below ignoredMovement does not replace the velocity, so the previous
            // velocity keeps decaying.
            if (difference.magnitude > ignoredMovement)
            {
                currentVelocity = difference;
            }

            if (currentVelocity.magnitude > 0)
            {
                currentVelocity.Scale(new Vector3(1 - inertia, 1 - inertia, 1 - inertia));
            }

            // With inertia 0.1 and maxRotationSpeed 5, a drag of (10,0,0) becomes (9,0,0), stays
            // above the 0.2 cutoff, and is clamped to (5,0,0).
            if (currentVelocity.magnitude <= inertia * 2)
            {
                currentVelocity = Vector3.zero;
            }

            currentVelocity = new Vector3(Mathf.Clamp(currentVelocity.x, -maxRotationSpeed, maxRotationSpeed), Mathf.Clamp(currentVelocity.y, -maxRotationSpeed, maxRotationSpeed), Mathf.Clamp(currentVelocity.z, -maxRotationSpeed, maxRotationSpeed));

            Rotate();
        }
    }

    void Autorotate()
    {
        transform.Rotate(continuousRotationSpeed * Vector3.up * rotationDir);
    }

    void Rotate()
    {
        // Horizontal drag yaws the object the opposite way and vertical drag pitches it; with
        // multiplier 0.5, a velocity of (5,0,0) turns it -2.5 degrees about its local Y axis.
        transform.Rotate(new Vector3(currentVelocity.y, -currentVelocity.x, 0) * handRotationMultiplier);
    }
}
