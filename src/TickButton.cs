/*
 * Tick box that gates another button. Ticking hides the cover, enables that button and raises its
 * image and text alpha; each enable starts unticked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[RequireComponent(typeof(Button))]
public class TickButton : MonoBehaviour
{
    public Button buttonToActivate = null;
    public Image buttonToActivateImage= null;
    public TextMeshProUGUI buttonToActivateText = null;

    public Image tickCover = null;


    [HideInInspector]
    public bool isTicked = false;
    public float deactivatedButtonAlpha = 0.5f;
    public float activatedButtonAlpha = 1f;


    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnEnable()
    {
        isTicked = false;   /// Initial State
        SwitchTickGraphic();
    }


    public void OnClick()
    {
        isTicked = !isTicked;
        SwitchTickGraphic();
    }

    void SwitchTickGraphic()
    {
        tickCover.enabled = !isTicked;

        // With the default alphas, an unticked target is disabled and drawn at alpha 0.5; a ticked
        // one is enabled at alpha 1.
        buttonToActivate.enabled = isTicked;
        var color = buttonToActivateImage.color;
        if (isTicked)
        {
            color.a = activatedButtonAlpha;
        }
        else
        {
            color.a = deactivatedButtonAlpha;
        }
        buttonToActivateImage.color = color;
        // Text alpha follows the image alpha.
        buttonToActivateText.alpha = color.a;
    }
}
