/*
 * Runs a persistent examination view for clues. Only the first instance survives scene loads.
 * Activate spawns a clue prefab in front of this camera, copies rotation tuning onto it, and turns
 * on the camera, canvas and lights. The player then takes the clue with the pickup button, which
 * swaps it into the player's inventory, or leaves with the back button. Both paths end in
 * FinishExamination, which tears the view down, raises ExaminationFinished and unpauses the game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ClueVisualizerCamera : MonoBehaviour
{
    public ClueVisualizerVariables clueVisualizerVariables;
    public Button pickUpButton;
    public Button backButton;
    /// <summary>
    /// Set by the first instance to wake; any later instance destroys itself.
    /// </summary>
    public static ClueVisualizerCamera clueVisualizerCamera;
    public event System.Action ExaminationFinished;
    //For object rotation and examination in XR
    public Transform startObjectPosition;
    [HideInInspector] public GameObject clueObject;

    private Camera camera;
    private GameObject canvasObject;
    private Light[] lights;
    private Character character;

    /// <summary>
    /// Children present at Awake; FinishExamination destroys only children beyond this count.
    /// </summary>
    private int childCount;

    private void Awake()
    {
        if (clueVisualizerCamera == null)
        {
            childCount = transform.childCount;

            clueVisualizerCamera = this;
            pickUpButton.onClick.AddListener(Pickup);
            backButton.onClick.AddListener(FinishExamination);
            camera = GetComponent<Camera>();
            canvasObject = transform.GetComponentInChildren<Canvas>().gameObject;
            lights = transform.GetComponentsInChildren<Light>();
            canvasObject.SetActive(false);
            for (int i = 0; i < lights.Length; i++)
            {
                lights[i].gameObject.SetActive(false);
            }

            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void OnDestroy()
    {
        pickUpButton.onClick.RemoveAllListeners();
        backButton.onClick.RemoveAllListeners();
    }

    public void Activate(GameObject objectToSpawn, Character character = null, bool inventory = false, Item clueItem = null)
    {
        FXManager.Instance.Play(null, "Examine");

        this.character = character;
        transform.position = UIManager.mainCamera.transform.position;
        // The prefab's own position acts as an offset from startObjectPosition.
        clueObject = Instantiate(objectToSpawn, startObjectPosition.position + objectToSpawn.transform.position, objectToSpawn.transform.rotation);

        //Apply properties from settings scriptable
        ClueObject clueObjectScript = clueObject.GetComponent<ClueObject>();
        clueObjectScript.continuousRotationSpeed = clueVisualizerVariables.continuousRotationSpeed;
        clueObjectScript.handRotationMultiplier = clueVisualizerVariables.handRotationMultiplier;
        clueObjectScript.maxRotationSpeed = clueVisualizerVariables.maxRotationSpeed;
        clueObjectScript.inertia = clueVisualizerVariables.inertia;
        clueObjectScript.ignoredMovement = clueVisualizerVariables.ignoredMovement;
        //Every part that can be picked up gives the examined clue
        foreach (ClueObject part in clueObject.GetComponentsInChildren<ClueObject>(true))
            part.clueItem = clueItem;


        // Parenting puts the spawned object past childCount, so the cleanup loop in
        // FinishExamination removes it as well.
        clueObject.transform.parent = this.transform;
        camera.enabled = true;
        // Opened from the inventory, only the back button is shown; otherwise only pickup is.
        pickUpButton.gameObject.SetActive(!inventory);
        backButton.gameObject.SetActive(inventory);
        canvasObject.SetActive(true);

        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].gameObject.SetActive(true);
        }
    }

    public void SetClueObject(GameObject clueObject)
    {
        this.clueObject = clueObject;

    }

    public void Pickup()
    {
        Character playerCharacter = Character.GetPlayer();
        if (playerCharacter != null)
        {
            for (int i = 0; i < playerCharacter.inventory.items.Count; i++)
            {
                // Exact type test, so subclasses of Clue don't match; only the first Clue found is
                // removed before the new one is added.
                if (playerCharacter.inventory.items[i].GetType() == typeof(Clue))
                {
                    playerCharacter.inventory.Remove(playerCharacter.inventory.items[i]);
                    break;
                }
            }

            // Reads clueItem from the current clueObject, which SetClueObject may have switched to
            // a content piece.
            playerCharacter.inventory.Add(clueObject.GetComponent<ClueObject>().clueItem);

            FinishExamination();
            // Casting to object compares the raw reference and skips Unity's destroyed-object
            // equality, so only a character that was never passed is skipped.
            if ((object)character != null)
                character.inventory.Clear();
            playerCharacter.StopLoot();
        }
    }

    public void FinishExamination()
    {
        Destroy(clueObject);
        camera.enabled = false;
        canvasObject.SetActive(false);

        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].gameObject.SetActive(false);
        }
        if(ExaminationFinished != null)
        {
            ExaminationFinished();
        }
        UIManager.instance.GetComponent<Canvas>().enabled = true;
        GameManager.SetGamePause(false);

        // Walks back from the last child to the count saved in Awake; this also destroys the
        // spawned root when clueObject was switched to one of its pieces.
        for (int i = transform.childCount - 1; i >= childCount; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }
}
