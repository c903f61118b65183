/*
 * Runs the sharing tutorial step. On Start it raises the auto-trade button above the tutorial
 * highlighter by giving it its own sorted Canvas and GraphicRaycaster, pauses the game and locks
 * the tutorial button. The first click on auto-trade undoes all of this, unpauses, and plays the
 * Back animation; Disable then hides the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class TutorialSharingScreen : MonoBehaviour
{
    public Button tutorialButton;
    Button autotradeButton = null;
    /// <summary>
    /// Kept so the exact listener that was added can be removed again.
    /// </summary>
    UnityAction tutorialDelegate = null;
    bool closing = false;
    void Start()
    {
        HighlightAutoshare();
    }

    public void Disable()
    {
        // Does nothing until RemoveHighlight has set closing.
        if (closing)
            gameObject.SetActive(false);
    }

    public void Back()
    {
        GetComponent<Animator>().SetTrigger("Back");
    }

    void HighlightAutoshare()
    {
        List<Canvas> highlightedCanvases = new List<Canvas>();
        List<GraphicRaycaster> highlightedRaycaster = new List<GraphicRaycaster>();

        autotradeButton = UIManager.instance.sharingScreenPanel.GetComponent<GroupExchangeCanvas>().autoTradeButton;
        GameObject go = autotradeButton.gameObject;
        
        Canvas highlightCanvas = go.AddComponent<Canvas>();
        GraphicRaycaster highlightRaycaster = go.AddComponent<GraphicRaycaster>();
        // Override sorting with order 6 draws the button above the highlighter, and its own
        // raycaster lets it take clicks there.
        highlightCanvas.overrideSorting = true;
        highlightCanvas.sortingOrder = 6;
        
        highlightRaycaster.ignoreReversedGraphics = true;
        highlightRaycaster.blockingObjects = GraphicRaycaster.BlockingObjects.None;
        highlightedCanvases.Add(highlightCanvas);
        highlightedRaycaster.Add(highlightRaycaster);

        tutorialButton.interactable = false;


        UIManager.instance.tutorialHighlighter.SetActive(true);
        GameManager.SetGamePause(true);
        tutorialDelegate = () => RemoveHighlight(highlightedCanvases, highlightedRaycaster);
        autotradeButton.onClick.AddListener(tutorialDelegate);
    }

    void RemoveHighlight (List <Canvas> highlightedCanvas, List <GraphicRaycaster> highlightedRaycaster)
    {
        GameManager.SetGamePause(false);
        UIManager.instance.tutorialHighlighter.SetActive(false);
        tutorialButton.interactable = true;
        // Raycasters are destroyed first because GraphicRaycaster depends on the Canvas on the
        // same object.
        foreach (GraphicRaycaster raycaster in highlightedRaycaster)
        {
            Destroy(raycaster);
        }

        foreach (Canvas canvas in highlightedCanvas)
        {
            Destroy(canvas);
        }
        autotradeButton.onClick.RemoveListener(tutorialDelegate);

        closing = true;
        Back();
        tutorialDelegate = null;
    }
}
